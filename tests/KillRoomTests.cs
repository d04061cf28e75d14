/*
 * Plays one kill-room encounter from start to finish. The living furniture of every segment in the
 * room that contains segment (2,1,3) is gathered first, so the counter can be checked as each
 * piece dies. Entering the room starts a camera cut-scene, shuts the door, and keeps the furniture
 * asleep until control returns. The door opens again only after every piece is dead and the
 * counter is hidden.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = FurnitureMovement.State;

public class KillRoomTests : GameTest
{
	[Fact]
	public void KillRoomLocksThePlayerInUntilAllFurnitureIsDead ()
	{
		LivingFurniture[] living = Scene.House.data.GetRoom (new WorldPos (2, 1, 3)).partOfRoom.segments.SelectMany (s => s.livingFurniture).ToArray ();
		KillRoomController kill = KillRoomController.instance;
		Run ("click 0");
		Run ("goto 3 1 3");
		Run ("interact Door");
		// The goto output reports that the room spans 7 segments.
		Assert.Contains ("7 segments:", Run ("goto 2 1 3"));
		Run ("frames 20");
		// During the cut-scene the camera is detached at the kill room's camera point and input is
		// in movie mode.
		Assert.Null (Scene.cam.parent);
		Assert.Equal (kill.cameraPoint.transform.position, Scene.cam.position);
		Assert.Contains ("input movie", Run ("status"));
		Assert.Contains (": open", Run ("look"));
		// Within 100 frames the door closes and the counter shows how many pieces must be killed.
		// Trying the door then gives the blocking message.
		Assert.Contains ("[ui] KillRoomCounter: " + living.Length, Run ("frames 100"));
		Assert.DoesNotContain (": open", Run ("look"));
		Assert.Contains ("[ui] Message: Blocked by a mysterious force", Run ("interact Door"));
		Assert.All (living, lf => Assert.Equal (State.Sleeping, lf.movement.state));
		// After 110 more frames the camera is back on the player, player input is restored, the
		// music plays and every piece is awake.
		Run ("frames 110");
		Assert.Equal (Scene.player.transform, Scene.cam.parent);
		Assert.Contains ("input player", Run ("status"));
		Assert.True (kill.music.isPlaying);
		Assert.All (living, lf => Assert.NotEqual (State.Sleeping, lf.movement.state));

		int left = living.Length;
		foreach (LivingFurniture lf in living) {
			string log = "";
			// Up to six tries per piece. Each try teleports 1 unit ahead and faces the same way as
			// the piece, which lands an ordinary hit as in the wardrobe test. It then waits 15
			// frames, longer than the 10-frame gap after which the weapon test can land again.
			for (int i = 0; i < 6 && lf.movement.state != State.Death; i++) {
				Run (FurnitureTests.InFrontOf (lf, 1));
				Scene.player.transform.rotation = lf.transform.rotation;
				log += Run ("hit 0)/(L)") + Run ("frames 15");
			}
			// The counter must drop by one during that piece's tries.
			Assert.Contains ("[ui] KillRoomCounter: " + --left, log);
		}
		Assert.True (kill.music.isPlaying);
		// The music keeps playing until 100 frames after the last kill, when the counter hides and
		// the door opens.
		Assert.Contains ("[ui] KillRoomCounter: (hidden)", Run ("frames 100"));
		Assert.False (kill.music.isPlaying);
		Run ("goto 2 1 3");
		Assert.DoesNotContain ("[ui] Message", Run ("interact Door"));
		Assert.Contains (": open", Run ("look"));
	}
}
