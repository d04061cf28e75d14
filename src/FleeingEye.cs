/*
 * Flies along its forward direction plus up and destroys itself after lifetime seconds.
 */
using System.Collections;
using UnityEngine;

public class FleeingEye : MonoBehaviour
{
	public float speed = 2.0f;
	public float lifetime = 1.5f;

	IEnumerator Start ()
	{
		yield return new WaitForSeconds (lifetime);
		Destroy (gameObject);
	}

	void Update ()
	{
		// With forward (0, 0, 1) and speed 2 it moves 2 up and 2 forward each second.
		transform.position += (transform.forward + Vector3.up) * speed * Time.deltaTime;
	}

	public void Recolor (Color color)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer> ()) {
			r.material.color = color;
		}
	}
}
