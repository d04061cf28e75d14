using UnityEngine;
using Xunit;
using State = FurnitureMovement.State;

public class KillRoomTests : GameTest
{
	[Fact]
	public void KillRoomLocksThePlayerInUntilAllFurnitureIsDead ()
	{
		LivingFurniture chair = FurnitureTests.Living (1, 1, 1), wardrobe = FurnitureTests.Living (1, 1, 3);
		KillRoomController kill = KillRoomController.instance;
		Run ("click 0");
		Run ("goto 3 1 3");
		Run ("interact Door");
		Assert.Contains ("7 segments:", Run ("goto 2 1 3"));
		Run ("frames 20");
		Assert.Null (Scene.cam.parent);
		Assert.Equal (kill.cameraPoint.transform.position, Scene.cam.position);
		Assert.Contains ("input movie", Run ("status"));
		Assert.Contains (": open", Run ("look"));
		Assert.Contains ("[ui] KillRoomCounter: 2", Run ("frames 100"));
		Assert.DoesNotContain (": open", Run ("look"));
		Assert.Contains ("[ui] Message: Blocked by a mysterious force", Run ("interact Door"));
		Assert.Equal (State.Sleeping, chair.movement.state);
		Run ("frames 110");
		Assert.Equal (Scene.player.transform, Scene.cam.parent);
		Assert.Contains ("input player", Run ("status"));
		Assert.True (kill.music.isPlaying);
		Assert.NotEqual (State.Sleeping, chair.movement.state);
		Assert.NotEqual (State.Sleeping, wardrobe.movement.state);

		Run (FurnitureTests.Near (chair, 0.85f));
		Run ("hit 0)/(L)");
		Run ("frames 15");
		Assert.Contains ("[ui] KillRoomCounter: 1", Run ("hit 0)/(L)"));
		Run (FurnitureTests.Near (wardrobe, -1));
		Scene.player.transform.rotation = wardrobe.transform.rotation;
		string log = "";
		for (int i = 0; i < 4; i++) {
			log += Run ("hit 0)/(L)") + Run ("frames 15");
		}
		Assert.Contains ("[ui] KillRoomCounter: 0", log);
		Assert.True (kill.music.isPlaying);
		Assert.Contains ("[ui] KillRoomCounter: (hidden)", Run ("frames 100"));
		Assert.False (kill.music.isPlaying);
		Run ("goto 2 1 3");
		Assert.DoesNotContain ("[ui] Message", Run ("interact Door"));
		Assert.Contains (": open", Run ("look"));
	}
}
