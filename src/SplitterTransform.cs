/*
 * Moves its own transform to a collider's bounds centre and returns it.
 */
using UnityEngine;

public class SplitterTransform : SingletonMonoBehaviour<SplitterTransform>
{
	public Transform GetTransformed (Collider c)
	{
		transform.position = c.bounds.center;
		return transform;
	}
}
