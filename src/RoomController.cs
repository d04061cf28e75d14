/*
 * Each frame it looks up the house and room segment at the player's position and raises
 * OnEnterNewRoom when the player moves into a different segment; the four lists simply record
 * every quest item used and every door met, unlocked or opened, duplicates included.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomController : SingletonMonoBehaviour<RoomController>
{
	public System.Action<RoomSegment> OnEnterNewRoom;

	public House currentHouse;
	public RoomSegment currentRoom;

	public List<QuestItem> questItemsUsed = new List<QuestItem> ();
	public List<Door> lockedDoorsMet = new List<Door> ();
	public List<Door> doorsUnlocked = new List<Door> ();
	public List<Door> doorsOpened = new List<Door> ();

	void Update ()
	{
		Vector3 position = GameController.instance.player.position;
		currentHouse = HouseManager.instance.GetHouseFromWorldPosition (position);

		RoomSegment segment = null;
		if (currentHouse != null && currentHouse.IsInHouse (position)) {
			segment = currentHouse.GetRoomsegment (position);
		}

		// Leaving all houses sets currentRoom to null without raising the event, so walking back
		// into the same segment fires it again.
		if (segment != currentRoom) {
			currentRoom = segment;
			if (segment != null && OnEnterNewRoom != null) {
				OnEnterNewRoom (segment);
			}
		}
	}

	public void QuestItemUsed (QuestItem questItem)
	{
		questItemsUsed.Add (questItem);
	}

	public void InteractedWithLockedDoor (Door door)
	{
		lockedDoorsMet.Add (door);
	}

	public void UnlockedDoor (Door door)
	{
		doorsUnlocked.Add (door);
	}

	public void OpenedDoor (Door door)
	{
		doorsOpened.Add (door);
	}
}
