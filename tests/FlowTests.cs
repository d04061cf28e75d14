/*
 * Checks the game's flow from the intro screen onward. It covers the build text and its fallback,
 * entering rooms (floor display, sound and furniture), indoor darkness and the flashlight, which
 * input mediator reads input, and a double Escape that returns to the title. Like the door tests,
 * it drives the game with Run commands and reads state from singletons and the Scene helper.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
	/// <summary>
	/// List.Find gives null for an unknown name, so the .text access then throws and fails the
	/// test.
	/// </summary>
	static string Ui (string name)
	{
		return Scene.texts.Find (t => t.name == name).text;
	}

	[Fact]
	public void IntroShowsTheBuildUntilClicked ()
	{
		// The build text must show a month word, a two-digit day, a four-digit year and a time,
		// followed by one of four age phrases.
		Assert.Matches (@"^ALPHA VERSION built: \w+ \d\d, \d{4} \d+:\d\d:\d\d -> (JUST NOW!|TODAY!|Yesterday|\d+ days ago)$", Ui ("BuildText"));
		Assert.False (Scene.player.activeSelf);
		// Button 1 does not leave the intro; only click 0 hides the build text, activates the
		// player and removes every Intro object.
		Run ("click 1");
		Assert.False (Scene.player.activeSelf);
		Assert.Contains ("[ui] BuildText: (hidden)", Run ("click 0"));
		Assert.True (Scene.player.activeSelf);
		Assert.DoesNotContain (EngineLoop.Objects, go => go.GetComponent<Intro> () != null);

		// Puts null under "buildDate" in the private Resources cache. Load then finds the entry
		// and returns null without reading the file, so rebuilding the scene shows the fallback
		// text. The finally block removes the entry so later tests read the real file.
		Dictionary<string, Object> loaded = (Dictionary<string, Object>)typeof(Resources).GetField ("cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		loaded ["buildDate"] = null;
		try {
			Scene.Build (1);
		} finally {
			loaded.Remove ("buildDate");
		}
		Assert.Equal ("No build data available", Ui ("BuildText"));
	}

	[Fact]
	public void EnteringRoomsShowsTheFloorAndWakesTheRoom ()
	{
		AudioSource hub = AudioHub.instance.GetComponent<AudioSource> ();
		RoomSegment start = Scene.House.data.segments [2, 0, 0];
		Run ("click 0");
		Assert.Null (RoomController.instance.currentRoom);
		Assert.Contains ("[ui] FloorDisplay: 1F", Run ("goto 2 0 0"));
		Assert.Same (start, RoomController.instance.currentRoom);
		// Entering the first room plays the hub once, and going upstairs plays it again. Moving to
		// (2,0,2) shows 1F again without a third play.
		Assert.Equal (1, hub.playCount);
		foreach (RoomSegment s in start.partOfRoom.segments) {
			// Every segment of the starting room must have all of its living furniture enabled.
			Assert.All (s.livingFurniture, lf => Assert.True (lf.enabled));
		}
		Assert.Contains ("[ui] FloorDisplay: 2F", Run ("goto 2 1 0"));
		Assert.Equal (2, hub.playCount);
		Assert.Contains ("[ui] FloorDisplay: 1F", Run ("goto 2 0 2"));
		Assert.Equal (2, hub.playCount);
		// The point (14.6, 0.45, -3) lies outside every room, so currentRoom goes back to null.
		Run ("at 14.6 0.45 -3");
		Assert.Null (RoomController.instance.currentRoom);
	}

	[Fact]
	public void LightFadesIndoorsAndTheFlashlightFollows ()
	{
		Light flash = Scene.cam.GetComponentInChildren<Flashlight> ().GetComponent<Light> ();
		LightManager lights = LightManager.instance;
		Run ("click 0");
		Run ("goto 2 0 0");
		Run ("frames 60");
		// Darkness equals the player's distance to the segment's first outside-door position
		// divided by maxDistanceToDoor, to two decimals. For example, 1.5 units away with a
		// maximum of 3 gives 0.5.
		Assert.Equal (Vector3.Distance (Scene.player.transform.position, Scene.House.data.segments [2, 0, 0].doorsOutsidePositions [0]) / lights.maxDistanceToDoor, lights.GetDarkness (), 2);
		Assert.False (flash.enabled);
		Run ("goto 2 0 2");
		// Records the flashlight state once a frame for 60 frames. The pattern must start off and
		// then turn on three times, going off in between, ending on.
		string on = "";
		for (int i = 0; i < 60; i++) {
			Run ("frames 1");
			on += flash.enabled ? "1" : "0";
		}
		Assert.Matches ("^0+1+0+1+0+1+$", on);
		Assert.Equal (1, lights.GetDarkness (), 2);
		Assert.Equal (lights.inDoors.ambientIntensity, RenderSettings.ambientIntensity, 2);
		// Outdoors, after 70 frames, the darkness is 0, the ambient light matches the outdoor
		// settings and the flashlight is off.
		Run ("at 14.6 0.45 -3");
		Run ("frames 70");
		Assert.Equal (0, lights.GetDarkness (), 2);
		Assert.Equal (lights.outDoors.ambientIntensity, RenderSettings.ambientIntensity, 2);
		Assert.False (flash.enabled);
	}

	[Fact]
	public void OnlyTheCurrentMediatorReadsInput ()
	{
		InputMediationManager input = InputMediationManager.instance;
		Run ("click 0");
		Run ("axis Horizontal 1");
		// At first the player mediator is current and receives the Horizontal value of 1, while
		// the movie mediator reads 0.
		Assert.Contains ("input player,", Run ("status"));
		Assert.Equal (1, input.GetMediator ("player").GetAxis ("Horizontal"));
		Assert.Equal (0, input.GetMediator ("movie").GetAxis ("Horizontal"));
		WorldPos p = System.Array.Find (Scene.House.data.rooms.Find (r => r.isKillRoom).segments, s => s.doorways.Count > 0).position;
		Run ("goto " + p.x + " " + p.y + " " + p.z);
		// Entering the kill-room segment makes the movie mediator current, and the axis value
		// moves to it.
		Assert.Contains ("input movie,", Run ("status"));
		Assert.Equal (0, input.GetMediator ("player").GetAxis ("Horizontal"));
		Assert.Equal (1, input.GetMediator ("movie").GetAxis ("Horizontal"));

		// Captures console output and restores it in finally even if the assert fails. This checks
		// that an unknown id gives null and writes the error text.
		StringWriter log = new StringWriter ();
		TextWriter console = System.Console.Out;
		System.Console.SetOut (log);
		try {
			Assert.Null (input.GetMediator ("boss"));
		} finally {
			System.Console.SetOut (console);
		}
		Assert.Contains ("Incorrect id supplied for InputMediator: boss", log.ToString ());
	}

	[Fact]
	public void TwoQuickEscapesGoBackToTheTitle ()
	{
		// Frames are a fixed 0.02 s, so 30 frames is 0.6 s. An Escape 0.6 s after the previous one
		// does not count as a double press, but two presses with no frame between them ask for the
		// title.
		Run ("frames 30");
		Assert.DoesNotContain ("[scene]", Run ("key Escape"));
		Run ("frames 30");
		Assert.DoesNotContain ("[scene]", Run ("key Escape"));
		Assert.Contains ("[scene] asked for title", Run ("key Escape"));
	}
}
