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
		base.transform.Translate(base.transform.forward * Time.fixedDeltaTime * 5f, Space.World);
	}
	public void SetProp(RoomStyle roomStyle)
	{
		string name = roomStyle.propNames[Random.Range(0, roomStyle.propNames.Length)];
		Prop prop = Resources.Load<Prop>("Props/" + name);
		Prop prop2 = Object.Instantiate(prop);
		prop2.transform.parent = propHolder;
		prop2.transform.localPosition = (0f - prop2.GetComponent<Collider>().bounds.extents.y) * Vector3.up;
		prop2.AsProjectile();
	}
	private void OnTriggerEnter(Collider other)
	{
		if (isDestroyed || (bool)parent && other.transform.IsChildOf(parent))
		{
			return;
		}
		PlayerBody component = other.transform.GetComponent<PlayerBody>();
		if ((bool)component)
		{
			component.Attacked(this);
		}
		Remove();
	}
	private void Remove()
	{
		isDestroyed = true;
		stopParticles.transform.parent = null;
		stopParticles.StopAndDestroy();
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("projectileDestroy", base.transform.position, 20);
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("sparks", base.transform.position, 10);
		SingletonMonoBehaviour<AudioHub>.instance.Play("projectileImpact", base.transform.position);
		Object.Destroy(base.gameObject);
	}
}
