/*
 * Swaps the materials of every child mesh renderer between the hover and non-hover arrays held by
 * GameController, then notifies OnMaterialChange listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighlightInteractable : Interactable
{
	public bool customFirstMaterial = false;
	public bool keepColorInFirstMaterial = true;
	
	public override void Hover (bool isHovering)
	{
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer> ();
		foreach (MeshRenderer renderer in renderers) {
			// Renderers whose name contains "_nc" keep their materials untouched.
			if (renderer.name.Contains ("_nc")) {
				continue;
			}
			
			// Read before the swap so the tint can be put back onto the new first material.
			Color color = renderer.materials [0].color;
			Material[] materials = isHovering ? SingletonMonoBehaviour<GameController>.instance.interactableHover : SingletonMonoBehaviour<GameController>.instance.interactableNonHover;

			
			// Keeps the renderer's own first material and takes only slots 1 and up from the
			// shared array.
			if (customFirstMaterial) {
				Material originalFirstMaterial = renderer.materials [0];
				Material[] newMaterials = new Material[materials.Length];
				materials.CopyTo (newMaterials, 0);
				newMaterials [0] = originalFirstMaterial;
				renderer.materials = newMaterials;
			} else {
				renderer.materials = materials;
				if (keepColorInFirstMaterial) {
					// Restores the color captured before the swap, so the object keeps its tint
					// while the highlight is on.
					renderer.materials [0].color = color;
				}
			}
		}

		if (OnMaterialChange != null) {
			OnMaterialChange ();
		}
	}
	
	public System.Action OnMaterialChange;
}
