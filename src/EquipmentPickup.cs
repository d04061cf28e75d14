using UnityEngine;

public class EquipmentPickup : Pickup
{
	protected override void Start ()
	{
		base.Start ();

		// Add particles to show that it's a pickup
		Transform particles = Instantiate (SingletonMonoBehaviour<Equipment>.instance.pickupParticlesPrefab);
		// Parent first, so that a zero localPosition puts the particles on the pickup itself.
		particles.parent = transform;
		particles.localPosition = Vector3.zero;
	}

	protected override void OnInteraction ()
	{
		base.OnInteraction ();
	}
}
