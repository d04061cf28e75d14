/*
 * Breakable present that opens either when interacted with or when hit. Its optional contents are
 * loaded from Resources, parented inside and kept hidden. When the present opens, it emits
 * particles, moves the contents out into the scene, shows them and destroys itself. If the
 * contents carry a Pickup, they bounce into place.
 */
using UnityEngine;

public class Present : MonoBehaviour
{
    public Hitable hitable;
    public Interactable interactable;

    public RecolorMaterial mainRecolor;

    GameObject contents;
    Pickup pickup;

    public string tempContents;

    // Use this for initialization
    void Start ()
    {
        hitable.OnHit += OnHit;
        interactable.OnInteraction += OnInteraction;

        // put at random rotation
        transform.localEulerAngles = Vector3.up * Random.Range(0f, 360f);

        // Contents set in the inspector are loaded here; an empty or null string leaves the
        // present empty.
        if (!string.IsNullOrEmpty(tempContents))
        {
            AddContents(tempContents);
        }
    }

    /// <summary>
    /// contentResource is a Resources path. The instance sits at the present's origin and stays
    /// inactive until Open.
    /// </summary>
    public void AddContents(string contentResource)
    {
        var resource = Resources.Load<GameObject>(contentResource);

        contents = Instantiate(resource);
        contents.transform.parent = transform;
        contents.transform.localPosition = Vector3.zero;
        contents.SetActive(false);

        // Null when the loaded prefab has no Pickup, in which case Open skips the bounce.
        pickup = contents.GetComponent<Pickup>();
    }

    void OnInteraction() // player used control to open
    {
        Open();
    }

    Hitable.HitResult OnHit(HitData hitData) // player hit the present
    {
        SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("weaponHit", transform.position + Vector3.up * 0.5f, 10);
        Open();

        return Hitable.HitResult.Default;
    }

    void Open()
    {
        // Every effect is emitted half a unit above the present's base.
        var pos = transform.position + Vector3.up * 0.5f;

        SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("breakDust", pos, 40);
        // Debris takes the present's recoloured colour.
        SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("woodDebris", pos, 10, mainRecolor.selectedColor);
        SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("presentOpenShine", pos, 1);
        SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("presentConfetti", pos, 10);

        if (contents)
        {
            // move the contents out of the present before it is destroyed
            contents.transform.parent = transform.parent;
            // Reactivated only after reparenting, so the contents become visible outside the
            // present.
            contents.SetActive(true);

            if (pickup)
            {
                pickup.BounceInPlace();
            }
        }

        Destroy(gameObject);
    }
}
