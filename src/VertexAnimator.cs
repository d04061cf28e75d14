using UnityEngine;

public class VertexAnimator : MonoBehaviour
{
	public float stretch;
	public float bend;
	private MeshRenderer[] renderers;
	protected Transform furnitureParent;
	public virtual void Init(Transform addToThis)
	{
		furnitureParent = addToThis;
		base.transform.parent = furnitureParent;
		base.transform.localPosition = Vector3.zero;
		renderers = furnitureParent.GetComponentsInChildren<MeshRenderer>();
		int num = renderers.Length;
		for (int i = 0; i < num; i++)
		{
			Renderer renderer = renderers[i];
			Vector3 zero = Vector3.zero;
			if (!(renderer.transform == furnitureParent))
			{
				Vector3 localPosition = renderer.transform.localPosition;
				zero.x = localPosition.x;
				zero.y = localPosition.y;
				zero.z = localPosition.z;
				Transform transform = renderer.transform.parent;
				while (transform != furnitureParent)
				{
					localPosition = transform.localPosition;
					zero.x += localPosition.x;
					zero.y += localPosition.y;
					zero.z += localPosition.z;
					transform = transform.parent;
				}
			}
			renderer.material.SetVector("_SubmeshOffset", zero);
		}
	}
	private void Update()
	{
		SetAnimationValues();
	}
	protected virtual void SetAnimationValues()
	{
		MeshRenderer[] array = renderers;
		foreach (MeshRenderer meshRenderer in array)
		{
			meshRenderer.material.SetFloat("_Stretch", stretch);
			meshRenderer.material.SetFloat("_Bend", bend);
		}
	}
}
