/*
 * Gathers every renderer under this object, inactive ones included, into a list that subclasses
 * can trim, and exposes an OnCull callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cullable : MonoBehaviour
{
	public System.Action<bool> OnCull;

	List<Renderer> renderers = new List<Renderer> ();

	protected virtual void Awake ()
	{
		Init ();
	}

	/// <summary>
	/// Rebuilds the list from scratch, which undoes earlier removals.
	/// </summary>
	public void Init ()
	{
		renderers = new List<Renderer> (GetComponentsInChildren<Renderer> (true));
	}

	protected void RemoveFromList (Transform t, bool includeChildren)
	{
		if (includeChildren) {
			foreach (Renderer r in t.GetComponentsInChildren<Renderer> (true)) {
				renderers.Remove (r);
			}
		} else {
			renderers.Remove (t.GetComponent<Renderer> ());
		}
	}
}
