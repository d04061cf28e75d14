/*
 * Sets a layer on an object and, recursively, on every descendant.
 */
using UnityEngine;

public static class MyExtensions
{
	public static void SetLayerOfChildren (this GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++) {
			go.transform.GetChild (i).gameObject.SetLayerOfChildren (layer);
		}
	}
}
