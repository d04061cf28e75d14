/*
 * Shows a floor label such as "3F" each time the player enters a room on a different floor than
 * the one last shown, by subscribing to RoomController's room-entry event. Each change restarts
 * one coroutine that slides the label in, fades it in over 0.2s, holds it for 2s, fades it out
 * over 2s, then hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FloorDisplay : MonoBehaviour
{
	public Text text;

	Vector3 defaultPos;
	int currentFloor = -1;
	int highestFloorReached = -1;

	void Start ()
	{
		SingletonMonoBehaviour<RoomController>.instance.OnEnterNewRoom += OnEnterNewRoom;
		text.enabled = false;
		defaultPos = transform.localPosition;
	}

	void OnEnterNewRoom (RoomSegment segment)
	{
		// The floor is the segment's y plus one, so y 0 shows "1F"; rooms on the current floor
		// leave a running display alone.
		if (segment.position.y + 1 != currentFloor) {
			StopAllCoroutines ();
			StartCoroutine (ShowRoutine (segment.position.y + 1));
		}
	}

	IEnumerator ShowRoutine (int floor)
	{
		// Read before currentFloor is overwritten: going down (3 to 2) starts 60 units below and
		// slides up; going up, or the first display from -1, starts above.
		Vector3 startPosition = defaultPos + Vector3.up * 60.0f * (currentFloor > floor ? -1.0f : 1.0f);
		currentFloor = floor;
		// The sound plays only on reaching a new highest floor.
		if (currentFloor > highestFloorReached) {
			SingletonMonoBehaviour<AudioHub>.instance.Play ("newFloor");
			highestFloorReached = currentFloor;
		}

		text.enabled = true;
		Color color = text.color;
		color.a = 1.0f;
		text.color = color;
		text.text = floor + "F";

		float duration = 0.2f;
		float timer = 0.0f;

		while (timer < duration) {
			timer += Time.deltaTime;
			float t = Mathf.Clamp01 (timer / duration);
			color.a = t;
			text.color = color;
			transform.localPosition = Vector3.Lerp (startPosition, defaultPos, t);
			yield return null;
		}

		yield return new WaitForSeconds (2.0f);

		duration = 2.0f;
		timer = 0.0f;

		while (timer < duration) {
			timer += Time.deltaTime;
			float t = Mathf.Clamp01 (timer / duration);
			color.a = 1.0f - t;
			text.color = color;
			yield return null;
		}

		text.enabled = false;
	}
}
