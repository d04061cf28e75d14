/*
 * Extends the vertex animator so the eyes follow the mesh's stretch and bend. SetEyes records each
 * eye anchor's offset from the furniture root. Every frame, SetAnimationValues applies the same
 * deformation to those offsets and moves the anchors.
 */
using UnityEngine;

public class LivingFurnitureAnimator : VertexAnimator
{
	private FurnitureEye[] eyes;
	public TriggerAnimator triggerAnimator;
	public void SetEyes(FurnitureEye[] eyes)
	{
		this.eyes = eyes;
		foreach (FurnitureEye eye in eyes)
		{
			Vector3 offset = Vector3.zero;
			// Sums the local positions from the eye's parent up to furnitureParent. Init must
			// already have set furnitureParent, and each eye must sit under it.
			for (Transform parent = eye.transform.parent; parent != furnitureParent; parent = parent.parent)
			{
				offset += parent.localPosition;
			}
			eye.meshOffset = offset;
		}
	}
	public override void Init(Transform addToThis)
	{
		base.Init(addToThis);
		triggerAnimator.Trigger(FurnitureAnimations.idle);
	}
	protected override void SetAnimationValues()
	{
		base.SetAnimationValues();
		if (eyes != null)
		{
			foreach (FurnitureEye furnitureEye in eyes)
			{
				Vector3 meshOffset = furnitureEye.meshOffset;
				// The x line uses the y value already updated above. For example, an offset of
				// (0,1,0) with stretch 0.1 and bend 0 gives (0,1.1,0), so the anchor moves 0.1
				// above its default position.
				meshOffset.y += meshOffset.y * stretch - meshOffset.x * meshOffset.y * bend;
				meshOffset.x += meshOffset.x * -stretch + meshOffset.y * meshOffset.y * bend;
				meshOffset.z += meshOffset.z * -stretch;
				furnitureEye.transform.parent.localPosition = meshOffset - furnitureEye.meshOffset + furnitureEye.defaultPosition;
			}
		}
	}
	public void AnimateEyes(string animation)
	{
		if (eyes != null)
		{
			foreach (FurnitureEye furnitureEye in eyes)
			{
				furnitureEye.triggerAnimator.Trigger(animation);
			}
		}
	}
}
