/*
 * Colors its renderer's material; LitColor also sets isLit, which BackColor leaves as it was.
 */
using UnityEngine;

public class Diode : MonoBehaviour
{
	public enum DiodeType { Floor, Wall }

	public DiodeType type;
	public bool isLit;

	public void BackColor (Color color)
	{
		GetComponent<Renderer> ().material.color = color;
	}

	public void LitColor (Color color)
	{
		isLit = true;
		GetComponent<Renderer> ().material.color = color;
	}
}
