/*
 * Counter display that starts hidden and is shown at its starting position with a value. Remove
 * plays a sound and waits half a second. The counter then jitters with growing spread for 1.5 s,
 * bursts particles, hides itself and calls back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class KillRoomCounter : MonoBehaviour
{
	public Text text;
	Vector3 defaultPos;
	public ParticleSystem removeParticles;

	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive (false);
		// Recorded once here; Show and the jitter are both relative to this position.
		defaultPos = transform.position;
	}

	public void Set (int value)
	{
		text.text = value.ToString ();
	}

	public void Show (int value)
	{
		Set (value);
		transform.position = defaultPos;
		gameObject.SetActive (true);
	}

	public void Remove (System.Action callWhenOver)
	{
		SingletonMonoBehaviour<AudioHub>.instance.Play ("killRoomCounterEnd");
		// Stops any earlier removal, so only one callback is pending at a time.
		StopAllCoroutines ();
		StartCoroutine (RemoveRoutine (callWhenOver));
	}

	IEnumerator RemoveRoutine (System.Action callWhenOver)
	{
		yield return new WaitForSeconds (0.5f);

		float duration = 1.5f;
		float timer = 0.0f;

		while (timer < duration) {
			timer += Time.deltaTime;
			// Spread grows with progress: halfway through, x can be off by up to 5 units and y by
			// up to 2.5.
			Vector3 pos = defaultPos + Vector3.right * Random.Range (-10.0f, 10.0f) * (timer / duration);
			pos.y += Random.Range (-5.0f, 5.0f) * (timer / duration);
			transform.position = pos;
			yield return null;
		}

		removeParticles.Emit (15);
		gameObject.SetActive (false);

		// Runs after deactivation; callWhenOver must not be null.
		callWhenOver ();
	}
}
