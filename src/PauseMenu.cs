/*
 * End-of-game panel used for both loss and win. Activate tints both backgrounds, picks the header
 * and fills in kills, eyes and elapsed time from GameController. It then starts a transition that,
 * after the delay, slides the background up from below and zooms and fades the foreground in. The
 * whole background is then swapped for the cracked one and the panel shakes with decaying
 * strength. Start must run first so fgRenderers is filled and the graphics start hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PauseMenu : SingletonMonoBehaviour<PauseMenu>
{
	public Transform bgHolder;
	public Image crackedBg;
	public Image wholeBg;
	public AnimationCurve jumpIn;
	public Color gameOverColor;
	public Color winColor;
	public GameObject fgHolder;
	public GameObject gfxHolder;
	public Text killsCounter;
	public Text eyesCounter;
	public Text timeCounter;
	public GameObject gameOverHeader;
	public GameObject winHeader;

	CanvasRenderer[] fgRenderers;

	void Start ()
	{
		gfxHolder.SetActive (false);
		// Passing true also collects renderers on inactive children, so every one of them fades
		// in.
		fgRenderers = fgHolder.GetComponentsInChildren<CanvasRenderer> (true);
	}

	public void Activate (bool win = false, float delay = 0.0f)
	{
		// gfxHolder is enabled only once the delay has passed, so a second call during the delay
		// still runs and restarts the transition.
		if (gfxHolder.activeSelf) {
			return;
		}

		Color col = win ? winColor : gameOverColor;

		crackedBg.color = col;
		wholeBg.color = col;
		crackedBg.gameObject.SetActive (false);
		wholeBg.gameObject.SetActive (true);

		fgHolder.SetActive (false);

		gameOverHeader.SetActive (!win);
		winHeader.SetActive (win);

		killsCounter.text = SingletonMonoBehaviour<GameController>.instance.playerStats.kills.ToString ();
		eyesCounter.text = SingletonMonoBehaviour<GameController>.instance.playerStats.eyes.ToString ();

		// The cast applies before the division: 125.7 s becomes 125, giving 2 minutes and 5
		// seconds, shown as "2:05".
		int minutes = (int)Time.timeSinceLevelLoad / 60;
		int seconds = (int)Time.timeSinceLevelLoad % 60;

		string secondsDisplay = seconds.ToString ();

		if (seconds < 10) {
			secondsDisplay = "0" + secondsDisplay;
		}

		timeCounter.text = minutes.ToString () + ":" + secondsDisplay;

		StopAllCoroutines ();
		StartCoroutine (TransitionInRoutine (delay));
	}

	IEnumerator TransitionInRoutine (float delay)
	{
		yield return new WaitForSeconds (delay);

		gfxHolder.SetActive (true);
		fgHolder.SetActive (true);

		int renCount = fgRenderers.Length;

		float duration = 0.25f;
		float timer = 0.0f;

		while (timer < duration) {
			timer += Time.deltaTime;
			float t = timer / duration;
			// The jumpIn curve shapes the background's rise from y -1100 to 0.
			float jumpT = jumpIn.Evaluate (t);
			Vector3 pos = bgHolder.localPosition;
			pos.y = Mathf.Lerp (-1100.0f, 0.0f, jumpT);
			bgHolder.localPosition = pos;

			// Evaluating the curve backwards and inverting it mirrors its shape, so the foreground
			// zoom from 1.5 to 1 eases the opposite way to the background.
			float zT = 1.0f - jumpIn.Evaluate (1.0f - t);

			fgHolder.transform.localScale = Vector3.one * Mathf.Lerp (1.5f, 1.0f, zT);

			for (int i = 0; i < renCount; i++) {
				// Foreground alpha follows plain t, independent of the curve.
				fgRenderers [i].SetAlpha (t);
			}

			yield return null;
		}

		crackedBg.gameObject.SetActive (true);
		wholeBg.gameObject.SetActive (false);

		duration = 0.25f;
		timer = 0.0f;

		while (timer < duration) {
			timer += Time.deltaTime;

			Vector3 pos = Vector3.zero;
			float shake = 20.0f;
			// Shake strength falls from 20 to 0 over 0.25 s; the last pass has timer at or past
			// duration, so power is 0 and the panel rests at the origin.
			float power = Mathf.Clamp01 (1.0f - timer / duration);
			pos.x = Random.Range (-shake, shake) * power;
			pos.y = Random.Range (-shake, shake) * power;

			gfxHolder.transform.localPosition = pos;
			yield return null;
		}
	}
}
