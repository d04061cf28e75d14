using System.Collections;
using UnityEngine;

/// <summary>
/// Pickup that the player carries and throws instead of collecting on interaction. Start records a
/// base colour used for break debris. Hold, Throw and MakePhysical switch between carried
/// (kinematic trigger) and physical states. A throw that lands stuns living furniture unless noStun
/// is set, and fragile props, or any prop that hits furniture, break on that landing.
/// </summary>
public class Prop : Pickup
{
    public bool fragile; // breaks when a throw lands
    public bool noStun;
    /// <summary>
    /// True from Throw until the next collision, so only the first impact of a throw can stun or
    /// break.
    /// </summary>
    bool isThrown;

    Color baseColor;

    public enum UseResult
    {
        Throw,
        UsedUp,
        Keep
    }

    /// <summary>
    /// Subclasses override this to change the inventory icon.
    /// </summary>
    public virtual InventoryHUD.InventoryIcon inventoryIcon {
        get
        {
            return InventoryHUD.InventoryIcon.Throw;
        }
    }

    /// <summary>
    /// Left empty so interacting does not show the Pickup message or destroy the prop.
    /// </summary>
    protected override void OnInteraction()
    {
    }

    protected override void Start()
    {
        base.Start();

        var recolor = GetComponent<RecolorMaterial>();
        if (recolor)
        {
            baseColor = recolor.selectedColor;
        }
        else
        {
            var filter = GetComponent<MeshFilter>();
            if (filter)
            {
                // sample a color from the middle of the vertex colors
                var mesh = filter.mesh;
                if (mesh.colors.Length > 0)
                {
                    // Takes the middle vertex colour; 9 colours give index 4.
                    var colorIndex = Mathf.Clamp(mesh.colors.Length / 2, 0, mesh.colors.Length - 1);
                    baseColor = mesh.colors[colorIndex];
                }
            }
        }
    }

    /// <summary>
    /// Kinematic plus trigger lets the prop follow its holder without physics pushing it or it
    /// pushing others.
    /// </summary>
    public void Hold()
    {
        var rigidbody = GetComponent<Rigidbody>();

        if (rigidbody)
        {
            rigidbody.isKinematic = true;
        }

        GetComponent<Collider>().isTrigger = true;
    }

    /// <summary>
    /// Base props are always thrown; subclasses can override to be used up or kept instead.
    /// </summary>
    public virtual UseResult TryUse()
    {
        return UseResult.Throw;
    }

    public void Throw(Vector3 direction)
    {
        var rb = MakePhysical();
        // Impulse equals the given direction vector, so its length sets the throw strength; the
        // torque adds a random spin of up to ±150 about world X.
        rb.AddForce(direction * 1.0f, ForceMode.Impulse);
        rb.AddTorque(Vector3.right * Random.Range(-1.0f, 1.0f) * 150.0f, ForceMode.Impulse);
        isThrown = true;
        SingletonMonoBehaviour<AudioHub>.instance.Play("propThrow", transform.position);
    }

    /// <summary>
    /// A missing Rigidbody is added with mass 0.1. Unparenting frees the prop from its holder's
    /// transform.
    /// </summary>
    public Rigidbody MakePhysical()
    {
        var rb = GetComponent<Rigidbody>();

        if (!rb)
        {
            rb = gameObject.AddComponent<Rigidbody>();
            rb.mass = 0.1f;
        }

        rb.isKinematic = false;
        GetComponent<Collider>().isTrigger = false;
        transform.parent = null;

        return rb;
    }

    /// <summary>
    /// Turns off collisions and shadows.
    /// </summary>
    public void AsProjectile()
    {
        GetComponent<Collider>().enabled = false;
        GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Landing volume grows with impact speed: 4 units/s gives 0.6, and 6.67 or more gives full
        // volume.
        float impactVol = Mathf.Clamp01(collision.relativeVelocity.magnitude * 0.15f);
        SingletonMonoBehaviour<AudioHub>.instance.Play("propLand", transform.position, 0, impactVol);

        if (!isThrown)
        {
            return;
        }

        isThrown = false;

        var otherBody = collision.collider.attachedRigidbody;
        if (otherBody)
        {
            var other = otherBody.GetComponent<LivingFurniture>();

            // Only living furniture counts as a hit; other rigidbodies just end the throw.
            if (other)
            {
                if (!noStun)
                {
                    other.HitByProp();
                }

                // Hitting furniture forces a break even for props that are not fragile.
                fragile = true; // always breaks on a hit
            }      
        }

        if (fragile)
        {
            SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("propDebris", transform.position, 6, baseColor);
            SingletonMonoBehaviour<AudioHub>.instance.Play("propBreak", transform.position);
            Destroy(gameObject);
        }
    }

    public void AnimateInventory(bool upNotDown, bool inNotOut)
    {
        StopAllCoroutines();
        // Activated first, because a coroutine cannot be started on an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(AnimateInventoryRoutine(upNotDown, inNotOut));
    }

    /// <summary>
    /// Slides over 0.1 s between the origin and 0.25 units up or down. Sliding in starts on the
    /// side opposite upNotDown and ends at zero, while sliding out goes from zero toward
    /// upNotDown's side. At the end the object stays active only if it slid in.
    /// </summary>
    IEnumerator AnimateInventoryRoutine(bool upNotDown, bool inNotOut)
    {
        float duration = 0.1f;
        float timer = 0;

        var outerPos = Vector3.up * 0.25f;

        var fromPos = (inNotOut ? outerPos * (upNotDown ? -1 : 1) : Vector3.zero);
        var toPos = (!inNotOut ? outerPos * (upNotDown ? 1 : -1) : Vector3.zero);

        while (timer < duration)
        {
            timer += Time.deltaTime;
            var progress = Mathf.Clamp01(timer / duration);

            transform.localPosition = Vector3.Lerp(fromPos, toPos, progress);

            yield return null;
        }

        gameObject.SetActive(inNotOut);
    }
}
