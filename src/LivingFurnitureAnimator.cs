using UnityEngine;

public class LivingFurnitureAnimator : VertexAnimator
{
	private FurnitureEye[] eyes;
	public TriggerAnimator triggerAnimator;
	public void SetEyes(FurnitureEye[] eyes)
	{
		this.eyes = eyes;
		foreach (FurnitureEye obj in eyes)
		{
			Vector3 zero = Vector3.zero;
			for (Transform transform = obj.transform.parent; transform != furnitureParent; transform = transform.parent)
			{
				zero += transform.localPosition;
			}
			obj.meshOffset = zero;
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
			FurnitureEye[] array = eyes;
			foreach (FurnitureEye furnitureEye in array)
			{
				furnitureEye.triggerAnimator.Trigger(animation);
			}
		}
	}
}
