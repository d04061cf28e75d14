/*
 * Life bar: life is drawn as the x scale of meter, and maxLife stretches the whole bar. lost is a
 * trailing bar. After a hit it waits 1.6 s, then shrinks by one unit per second until it matches
 * meter.
 */
using UnityEngine;
using System.Collections;

public class LifeMeter : MonoBehaviour
{
	public float life;
	public float maxLife = 1.0f;
	public RectTransform meter;
	public RectTransform lost;

	RectTransform trans;
	Vector3 startScale;

	// Use this for initialization
	void Start ()
	{
		trans = transform as RectTransform;
		startScale = trans.localScale;
	}

	void Update ()
	{
		Vector3 scale = startScale;
		// A maxLife of 1.5 makes the whole bar half as long again as its starting scale.
		scale.x *= maxLife;
		trans.localScale = scale;

		scale = Vector3.one;
		scale.x = life;
		meter.localScale = scale;
	}

	public void Add (float amount)
	{
		life += amount;
		// Capped at maxLife: 0.8 plus 0.4 with maxLife 1 gives 1.0.
		life = Mathf.Min (life, maxLife);

		Vector3 scale = Vector3.one;
		scale.x = life;
		meter.localScale = scale;
	}

	public bool Subtract (float amount)
	{
		bool isAlive = true;

		life -= amount;

		// Once life reaches zero it is clamped there, and this and every later hit return false.
		if (life <= 0.0f) {
			life = 0.0f;
			isAlive = false;
		}

		Vector3 scale = Vector3.one;
		scale.x = life;
		meter.localScale = scale;

		// Each new hit restarts the delay, so the trailing bar waits for the latest hit.
		StopAllCoroutines ();
		StartCoroutine (LostRoutine ());

		return isAlive;
	}

	IEnumerator LostRoutine ()
	{
		yield return new WaitForSeconds (1.6f);

		Vector3 scale = lost.localScale;

		while (scale.x > meter.localScale.x) {
			yield return null;

			scale.x -= Time.deltaTime;
			lost.localScale = scale;
		}

		// Snaps to match, since the per-frame step can overshoot.
		lost.localScale = meter.localScale;
	}
}
