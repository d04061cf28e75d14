/*
 * Holds scene-wide references and tuning assets for other scripts. It resolves which room segment
 * a position lies in, and it loads the title scene when Escape is pressed twice within half a
 * second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : SingletonMonoBehaviour<GameController>
{
	public Transform player;
	public Shaker cameraShaker;
	public AnimationCurve openCurve;
	public AnimationCurve closeCurve;
	public AnimationCurve openDoorCurve;
	public AnimationCurve openDrawerCurve;
	public AnimationCurve closeDrawerCurve;
	public AnimationCurve dropBounceCurve;
	public Material[] interactableNonHover;
	public Material[] interactableHover;
	public LifeMeter playerLife;
	/// <summary>
	/// Starts at -1 so the first Escape press can never count as a double press.
	/// </summary>
	float lastEscTime = -1;

	public PlayerStats playerStats = new PlayerStats ();

	public RoomSegment GetRoomSegment (Vector3 position)
	{
		// Finds the house containing the position first, then the segment inside that house.
		return SingletonMonoBehaviour<HouseManager>.instance.GetHouseFromWorldPosition (position).GetRoomsegment (position);
	}

	public RoomSegment GetPlayerCurrentSegment ()
	{
		return GetRoomSegment (player.position);
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Presses at 10.0 s and 10.3 s load the title scene; a second press at 10.6 s only
			// restarts the window.
			if (Time.time < lastEscTime + 0.5f) {
				SceneManager.LoadScene ("title");
			}

			lastEscTime = Time.time;
		}
	}
}
