/*
 * A plank broken only by a frontal hit, which emits debris, plays a sound and destroys it.
 */
using UnityEngine;

public class Plank : SingleHitable {
	public Color baseColor;

	public override HitResult Hit(HitData hitData) {
		// An angle over 60 degrees means a glancing or rear hit, which is ignored.
		if (hitData.hitBy == null || Vector3.Angle(transform.forward, -hitData.hitBy.forward) > 60) {
			return HitResult.None;
		}

		ParticlesManager.instance.EmitAtPosition("woodDebris", transform.position + transform.forward * 0.1f, 10, baseColor);
		AudioHub.instance.Play("furnitureHit", transform.position);

		Destroy(gameObject);
		return HitResult.Default;
	}
}
