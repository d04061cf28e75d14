/*
 * Lets callers recolour the material of a window's skirting.
 */
using UnityEngine;

public class Window : MonoBehaviour {
	public MeshRenderer skirting;

	public void ChangeColor(Color color) {
		skirting.material.color = color;
	}
}
