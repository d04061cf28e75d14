/*
 * At Awake picks one colour from colors at random and applies it; an empty array changes nothing.
 */
using UnityEngine;

public class RecolorMaterial : MonoBehaviour
{
	public Color[] colors = new Color[0];
	public Color selectedColor;

	void Awake ()
	{
		if (colors.Length > 0) {
			selectedColor = colors [Random.Range (0, colors.Length)];
			GetComponent<Renderer> ().material.color = selectedColor;
		}
	}
}
