/*
 * Shows a single message bubble. Each ShowMessage replaces the text and restarts the animation.
 * The bubble fades in while sliding up 15 units over 0.1 s, holds for 3 s, fades out over 1.5 s
 * and is hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MessageUI : SingletonMonoBehaviour<MessageUI>
{
	public MessageBubble bubble;

	void Start ()
	{
		bubble.gameObject.SetActive (false);
	}

	public void ShowMessage (string message)
	{
		bubble.text.text = message;
		// Cancels the running animation, so the old timing can't hide the new text early.
		StopAllCoroutines ();
		StartCoroutine (ShowRoutine ());
	}

	IEnumerator ShowRoutine (float endY = 0.0f)
	{
		bubble.gameObject.SetActive (true);
		float startY = endY - 15.0f;
		bubble.gameObject.transform.localPosition = Vector3.up * startY;

		float duration = 0.1f;
		float time = 0.0f;

		while (time < duration) {
			time += Time.deltaTime;
			float t = time / duration;
			bubble.SetAlpha (t);
			bubble.gameObject.transform.localPosition = Vector3.up * Mathf.Lerp (startY, endY, t);
			yield return null;
		}

		yield return new WaitForSeconds (3.0f);

		duration = 1.5f;
		time = 0.0f;

		while (time < duration) {
			time += Time.deltaTime;
			// Position stays at endY during fade-out; only alpha changes.
			bubble.SetAlpha (1.0f - time / duration);
			yield return null;
		}

		bubble.gameObject.SetActive (false);
	}
}
