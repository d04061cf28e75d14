/*
 * A hazard that flies forward at 5 units per second and carries a random prop from the room style.
 * On its first trigger contact outside its shooter, it attacks a PlayerBody if there is one, plays
 * impact effects and destroys itself.
 */
using UnityEngine;

public class Projectile : Hazard
{
	[HideInInspector]
	public Transform parent;
	public DestroyParticlesWhenOver stopParticles;
	public Transform propHolder;
	private bool isDestroyed;
	private void FixedUpdate()
	{
		transform.Translate(transform.forward * Time.fixedDeltaTime * 5f, Space.World);
	}
	public void SetProp(RoomStyle roomStyle)
	{
		string name = roomStyle.propNames[Random.Range(0, roomStyle.propNames.Length)];
		Prop prefab = Resources.Load<Prop>("Props/" + name);
		Prop prop = Object.Instantiate(prefab);
		prop.transform.parent = propHolder;
		// Lowers the prop by half its bounds height, so it hangs below propHolder.
		prop.transform.localPosition = -prop.GetComponent<Collider>().bounds.extents.y * Vector3.up;
		prop.AsProjectile();
	}
	private void OnTriggerEnter(Collider other)
	{
		// isDestroyed blocks further contacts before the deferred Destroy takes effect. Colliders
		// under the shooter's parent are ignored, so the projectile does not hit the furniture
		// that fired it.
		if (isDestroyed || parent != null && other.transform.IsChildOf(parent))
		{
			return;
		}
		PlayerBody playerBody = other.transform.GetComponent<PlayerBody>();
		if (playerBody != null)
		{
			playerBody.Attacked(this);
		}
		Remove();
	}
	private void Remove()
	{
		isDestroyed = true;
		// The trail is detached before the projectile is destroyed, so it can stop and finish on
		// its own.
		stopParticles.transform.parent = null;
		stopParticles.StopAndDestroy();
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("projectileDestroy", transform.position, 20);
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("sparks", transform.position, 10);
		SingletonMonoBehaviour<AudioHub>.instance.Play("projectileImpact", transform.position);
		Object.Destroy(gameObject);
	}
}
