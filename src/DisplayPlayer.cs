/*
 * Shows or hides the player's model object, which Scene makes a child of the player.
 */
using UnityEngine;

public class DisplayPlayer : SingletonMonoBehaviour<DisplayPlayer>
{
	public GameObject model;

	public void Display (bool on)
	{
		model.SetActive (on);
	}
}
