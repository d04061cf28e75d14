/*
 * Feeds the stretch and bend values to each renderer's shader. Init parents the animator under the
 * furniture, collects its MeshRenderers and gives each material a _SubmeshOffset equal to the
 * summed local positions up to the root. Update then pushes stretch and bend every frame, so Init
 * must run first.
 */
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
		transform.parent = furnitureParent;
		transform.localPosition = Vector3.zero;
		renderers = furnitureParent.GetComponentsInChildren<MeshRenderer>();
		int rendererCount = renderers.Length;
		for (int i = 0; i < rendererCount; i++)
		{
			Renderer renderer = renderers[i];
			Vector3 offset = Vector3.zero;
			// A renderer on the root itself keeps a zero offset.
			if (renderer.transform != furnitureParent)
			{
				offset = renderer.transform.localPosition;
				Transform parent = renderer.transform.parent;
				while (parent != furnitureParent)
				{
					offset += parent.localPosition;
					parent = parent.parent;
				}
			}
			// renderer.material creates a per-renderer instance, so each submesh keeps its own
			// offset.
			renderer.material.SetVector("_SubmeshOffset", offset);
		}
	}
	private void Update()
	{
		SetAnimationValues();
	}
	protected virtual void SetAnimationValues()
	{
		foreach (MeshRenderer meshRenderer in renderers)
		{
			meshRenderer.material.SetFloat("_Stretch", stretch);
			meshRenderer.material.SetFloat("_Bend", bend);
		}
	}
}
