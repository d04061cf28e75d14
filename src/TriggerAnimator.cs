/*
 * Records the last triggered name and its start time, ignoring a repeat unless restart is set.
 */
using UnityEngine;

public class TriggerAnimator : MonoBehaviour
{
	public string current;
	public float startTime;

	public void Trigger (string name, bool restart = false)
	{
		if (name == current && !restart) {
			return;
		}

		current = name;
		startTime = Time.time;
	}
}
