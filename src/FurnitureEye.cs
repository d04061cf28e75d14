/*
 * Eye on living furniture: Init shows one brow and records the parent's local position, SetDizzy
 * plays the dizzy or idle animation, and Recolor tints every renderer.
 */
using UnityEngine;

public class FurnitureEye : MonoBehaviour
{
	public GameObject[] brows;
	public TriggerAnimator triggerAnimator;
	public Vector3 meshOffset;
	public Vector3 defaultPosition;

	public void Init (int browIndex)
	{
		// An index outside the array, such as -1, hides all brows.
		for (int i = 0; i < brows.Length; i++) {
			brows [i].SetActive (i == browIndex);
		}

		defaultPosition = transform.parent.localPosition;
	}

	public void SetDizzy (bool on)
	{
		triggerAnimator.Trigger (on ? FurnitureAnimations.Dizzy : FurnitureAnimations.idle, true);
	}

	public void Recolor (Color color)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer> ()) {
			r.material.color = color;
		}
	}
}
