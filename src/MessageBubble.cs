/*
 * Holds a message bubble's text and sets the alpha of all its graphics together, for fading.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBubble : MonoBehaviour
{
	public Graphic[] graphics;
	public Text text;

	public void SetAlpha (float alpha)
	{
		int graphCount = graphics.Length;
		for (int i = 0; i < graphCount; i++) {
			Graphic graph = graphics [i];
			Color col = graph.color;
			col.a = alpha;
			graph.color = col;
		}
	}
}
