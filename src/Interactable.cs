/*
 * Base interactable: Interact raises OnInteraction, and subclasses override Hover to react when
 * pointed at.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
	public System.Action OnInteraction;

	public enum Icon
	{
		Default,
		WarpHole
	}

	public Icon icon;

	public virtual void Interact ()
	{
		if (OnInteraction != null) {
			OnInteraction ();
		}
	}

	public virtual void Hover (bool isHovering)
	{
	}
}
