/*
 * Checks how doors behave in the built house. It drives the game through Run commands and reads
 * each door straight from the segment grid. Plain doors swing open, and locked doors use up a key.
 * One-way doors covered in planks open only after the planks are broken from the front. Kill-room
 * doors refuse to open, and a fusebox powers the lights and electric locks on its floor. Every
 * test first sends "click 0", which the flow tests show is what leaves the intro and activates the
 * player.
 */
using UnityEngine;
using Xunit;

public class DoorTests : GameTest
{
	/// <summary>
	/// Reads the door from the house data, so its state can be checked whatever the commands print.
	/// </summary>
	static Door DoorAt (int x, int y, int z, Direction d)
	{
		return Scene.House.data.segments [x, y, z].doorways [d].door;
	}

	/// <summary>
	/// Gives the exact text in the message bubble, for checks that need the wording rather than a
	/// [ui] log line.
	/// </summary>
	static string Message ()
	{
		return MessageUI.instance.bubble.text.text;
	}

	[Fact]
	public void ClosedDoorOpens ()
	{
		Door door = DoorAt (3, 0, 1, Direction.north);
		Run ("click 0");
		Run ("goto 3 0 1");
		Run ("interact Door");
		Run ("frames 50");
		Assert.Contains ("north of (3,0,1): open", Run ("look"));
		// After 50 frames the door's collider has turned to a y angle of 90 degrees, compared to
		// one decimal place.
		Assert.Equal (90, door.coll.transform.eulerAngles.y, 1);
		// Interacting with an already open door prints no [ui] message.
		Assert.DoesNotContain ("[ui]", Run ("interact Door"));
	}

	[Fact]
	public void LockedDoorTakesAKey ()
	{
		Door door = DoorAt (3, 0, 1, Direction.north);
		// Locks the door directly, so the test starts from a known locked state.
		door.locked = true;
		Run ("click 0");
		Run ("goto 3 0 1");
		Assert.Contains ("[ui] Message: Locked", Run ("interact Door"));
		Assert.True (door.coll.enabled);
		CollectiblesInventory.instance.AddItem (CollectibleItemType.Key);
		Assert.Contains ("[ui] Message: Unlocked door with key", Run ("interact Door"));
		// The on-screen Keys count dropping to 0 shows the key was used up.
		Assert.Equal ("0", Scene.texts.Find (t => t.name == "Keys").text);
		Assert.False (door.locked || door.coll.enabled);

		CollectiblesInventory.instance.AddItem (CollectibleItemType.Key);
		Run ("goto 3 0 0");
		// A key cannot open an electric lock: it still reports Locked, and the key count stays at
		// 1.
		Assert.Contains ("[ui] Message: Locked", Run ("interact ElectricLock"));
		Assert.Equal (1, CollectiblesInventory.instance.GetNumberOfItems (CollectibleItemType.Key));
	}

	[Fact]
	public void PlanksBlockAOneWayDoorUntilHitFromTheFront ()
	{
		Door door = DoorAt (0, 0, 0, Direction.east);
		Assert.Equal (Direction.east, door.parentSegment.doorways [Direction.east].oneway);
		Run ("click 0");
		Run ("goto 1 0 0");
		Run ("interact Door");
		// Seen from the segment at (1,0,0), the door reports that it is blocked from the other
		// side.
		Assert.Equal ("Blocked from other side", Message ());
		Run ("goto 0 0 0");
		Run ("interact Door");
		Assert.Equal ("Blocked", Message ());
		// Before the player is turned toward the planks, a hit reports None.
		Assert.Contains (": None", Run ("hit Plank"));
		// Facing +x puts the east doorway's planks in front of the player.
		Scene.player.transform.forward = Vector3.right;
		for (int i = 0; i < 3; i++) {
			Assert.Contains ("Door(Clone)/Plank(Clone): Default", Run ("hit Plank"));
		}
		// Three hits are enough to remove every Plank under the door.
		Assert.Empty (door.GetComponentsInChildren<Plank> ());
		Run ("interact Door");
		Assert.False (door.coll.enabled);
	}

	[Fact]
	public void KillRoomDoorsAreBlockedByAMysteriousForce ()
	{
		Room room = Scene.House.data.rooms.Find (r => r.isKillRoom);
		// Uses the first kill room, and its first segment with any doorway, so the test needs no
		// fixed kill-room position.
		WorldPos p = System.Array.Find (room.segments, s => s.doorways.Count > 0).position;
		Run ("click 0");
		Run ("goto " + p.x + " " + p.y + " " + p.z);
		Run ("frames 120");
		Assert.Contains ("[ui] Message: Blocked by a mysterious force", Run ("interact Door"));
		Assert.DoesNotContain (": open", Run ("look"));
	}

	[Fact]
	public void FuseboxPowersItsFloor ()
	{
		// The cast throws unless the door east of (3,0,0) is an ElectricLockDoor.
		ElectricLockDoor door = (ElectricLockDoor)DoorAt (3, 0, 0, Direction.east);
		Assert.True (door.locked);
		Assert.False (door.lampLight.gameObject.activeSelf);
		Run ("click 0");
		Run ("goto 3 0 3");
		Assert.Contains ("[ui] Message: Electricity on", Run ("interact Fusebox"));
		int lamps = 0;
		// Every segment has power exactly when it lies on floor y = 0. Each lamp, and the object
		// of its Light (inactive ones included), is on under the same rule. The lamp count proves
		// at least one lamp was switched on, so the loop could not pass with nothing in it.
		foreach (RoomSegment s in Scene.House.data.segments) {
			Assert.Equal (s.position.y == 0, s.hasElectricity);
			foreach (LightSource lamp in s.lightSources) {
				Assert.Equal (s.position.y == 0, lamp.enabled);
				Assert.Equal (s.position.y == 0, lamp.GetComponentInChildren<Light> (true).gameObject.activeSelf);
				lamps += lamp.enabled ? 1 : 0;
			}
		}
		Assert.True (lamps > 0);
		Assert.False (door.locked);
		Assert.True (door.lampLight.gameObject.activeSelf && door.lampLight2.gameObject.activeSelf);
		Run ("goto 3 0 0");
		Run ("interact ElectricLock");
		Assert.False (door.coll.enabled);
	}
}
