/*
 * Intro overlay that keeps the player disabled until the first left click. It also shows when the
 * build was made, read from a "buildDate" text resource holding a serialized DateTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Intro : MonoBehaviour
{
	public GameObject player;
	public Text buildText;

	void Start ()
	{
		player.SetActive (false);
		buildText.gameObject.SetActive (true);

		TextAsset binary = Resources.Load<TextAsset> ("buildDate");
		
		if (binary) {
			// The text must parse as a long in DateTime.ToBinary form, or Parse throws.
			long val = long.Parse (binary.text);
			System.DateTime oldDate = System.DateTime.FromBinary (val);

			TimeSpan diff = DateTime.Now.Date - oldDate.Date;
			int days = diff.Days;
			// Compares times of day only, so it is used just for the same-day case: built at 14:00
			// and viewed at 14:02 gives 2 minutes, which shows "JUST NOW!".
			double minutesSince = (System.DateTime.Now.TimeOfDay - oldDate.TimeOfDay).TotalMinutes;

			string desc = "TODAY!";

			if (days == 1) {
				desc = "Yesterday";
			} else if (days > 0) {
				desc = days + " days ago";
			} else if (minutesSince < 3.0) {
				desc = "JUST NOW!";
			}

			buildText.text = "ALPHA VERSION built: " + oldDate.ToString ("MMMM dd, yyyy H:mm:ss") + " -> " + desc;
		} else {
			buildText.text = "No build data available";
		}
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			// The text lives on a separate object, so it is hidden explicitly after this overlay
			// is destroyed.
			player.SetActive (true);
			Destroy (gameObject);
			buildText.gameObject.SetActive (false);
		}
	}
}
