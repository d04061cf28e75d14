/*
 * A line-based command console for driving the game without a screen. Run splits a command,
 * dispatches on its first word and moves the game forward with EngineLoop. While the command runs,
 * Console output, Debug lines included, goes into a StringWriter, and any exception becomes one
 * line of that output. Changes is then appended: UI Texts whose shown text differs from the last
 * call, and a newly asked-for scene. Because shown and scene persist between calls, each reply
 * holds only what is new. Nearest finds command targets by name fragment and distance to the
 * player.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	/// <summary>
	/// Run prints this for any first word it does not recognise, and runs no frames in that case.
	/// </summary>
	public const string Help = @"commands (each that acts runs frames after it):
  frames N             run N frames
  click 0|1            a mouse button down for one frame (runs 1 frame)
  key NAME             a key (KeyCode name) down for one frame (runs 1 frame)
  axis NAME VALUE      hold an input axis at VALUE, its button down for one frame (runs 1 frame)
  goto X FLOOR Z       put the player in the middle of segment (X, FLOOR, Z) of the house (runs 2 frames)
  at X Y Z             put the player at a world position (runs 2 frames)
  look                 what is in the player's room
  status               life, kills, eyes, keys, input, room, darkness, scene asked for
  interact NAME        use the nearest interactable whose name holds NAME (runs 1 frame)
  hover NAME on|off    look at it or away (runs 1 frame)
  hit NAME             the player's weapon hits the nearest hitable whose name holds NAME (runs 1 frame)
  use NAME             use the nearest prop whose name holds NAME (runs 1 frame)
  throw NAME           throw the nearest prop whose name holds NAME forward (runs 1 frame)
  quit                 end
NAME: part of the object's name or its parent's, any case; the nearest to the player is taken
";

	/// <summary>
	/// Only the quit command sets this, and Run never reads it, so the caller's loop has to check
	/// it.
	/// </summary>
	public bool done;
	/// <summary>
	/// Holds the last value reported for each UI Text, with "(hidden)" when it is not visible;
	/// Changes compares against it.
	/// </summary>
	Dictionary<Text, string> shown = new Dictionary<Text, string> ();
	/// <summary>
	/// Starts null, so the first call that sees a non-null sceneAsked reports it.
	/// </summary>
	string scene;

	static float F (string s)
	{
		// Invariant culture makes "0.5" parse the same under every locale.
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	static string P (Vector3 v)
	{
		return string.Format (CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
	}

	static string P (WorldPos p)
	{
		return "(" + p.x + "," + p.y + "," + p.z + ")";
	}

	static Vector3 Me {
		get { return Scene.player.transform.position; }
	}

	static string Name (Component c)
	{
		// The parent's name is prefixed, which lets NAME match the parent: a "Handle" under "Door"
		// reads "Door/Handle" and matches "door".
		Transform parent = c.transform.parent;
		return parent == null ? c.name : parent.name + "/" + c.name;
	}

	/// <summary>
	/// Scans every registered object and drops those that are inactive, whose Name lacks the text
	/// (case ignored), or that fail also. Of the rest, the one nearest the player wins, and a tie
	/// keeps the one found first. If none is left it throws, and Run turns that into a line of
	/// output.
	/// </summary>
	static T Nearest<T> (string name, Func<T, bool> also = null) where T : Component
	{
		T best = null;
		foreach (GameObject go in EngineLoop.Objects) {
			T c = go.GetComponent<T> ();
			if (c != null && go.activeInHierarchy && Name (c).IndexOf (name, StringComparison.OrdinalIgnoreCase) >= 0 && (also == null || also (c))
			    && (best == null || Vector3.Distance (Me, c.transform.position) < Vector3.Distance (Me, best.transform.position))) {
				best = c;
			}
		}
		if (best == null) {
			throw new ArgumentException ("no " + typeof(T).Name + " named " + name);
		}
		return best;
	}

	public string Run (string line)
	{
		// Empty pieces are dropped, so "  frames   3" gives ["frames", "3"]; a blank line returns
		// "" without running frames or reporting changes.
		string[] words = line.Split (new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return "";
		}
		// The real writer is kept so the finally block can restore it even when the command
		// throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter (CultureInfo.InvariantCulture);
		Console.SetOut (output);
		try {
			switch (words [0]) {
			case "frames":
				EngineLoop.Run (int.Parse (words [1]));
				break;
			case "click":
				EngineLoop.PressMouse (int.Parse (words [1]));
				EngineLoop.Run (1);
				break;
			case "key":
				EngineLoop.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), words [1], true));
				EngineLoop.Run (1);
				break;
			case "axis":
				EngineLoop.SetAxis (words [1], F (words [2]));
				EngineLoop.Run (1);
				break;
			case "goto":
				Scene.Goto (int.Parse (words [1]), int.Parse (words [2]), int.Parse (words [3]));
				EngineLoop.Run (2);
				output.WriteLine ("player at " + P (Me));
				break;
			case "at":
				Scene.player.transform.position = new Vector3 (F (words [1]), F (words [2]), F (words [3]));
				EngineLoop.Run (2);
				break;
			case "look":
				Look (output);
				break;
			case "status":
				Status (output);
				break;
			case "interact":
				Interactable it = Nearest<Interactable> (words [1]);
				output.WriteLine ("interact " + Name (it) + " at " + P (it.transform.position));
				it.Interact ();
				EngineLoop.Run (1);
				break;
			case "hover":
				Interactable hovered = Nearest<Interactable> (words [1]);
				output.WriteLine ("hover " + Name (hovered) + " " + words [2]);
				// Any word other than exactly "on" counts as off.
				hovered.Hover (words [2] == "on");
				EngineLoop.Run (1);
				break;
			case "hit":
				// Only hitables that have a delegate or are planks qualify, so a nearer one
				// without either is passed over.
				Hitable hitable = Nearest<Hitable> (words [1], x => x.HasDelegate () || x is Plank);
				// Hit is called directly, with the player as hitter and the target's own position
				// as the hit point; its result is printed before the frame runs.
				output.WriteLine ("hit " + Name (hitable) + ": " + hitable.Hit (new HitData { hitBy = Scene.player.transform, hitPos = hitable.transform.position }));
				EngineLoop.Run (1);
				break;
			case "use":
				Prop used = Nearest<Prop> (words [1]);
				output.WriteLine ("use " + Name (used) + ": " + used.TryUse ());
				EngineLoop.Run (1);
				break;
			case "throw":
				Prop thrown = Nearest<Prop> (words [1]);
				output.WriteLine ("throw " + Name (thrown));
				thrown.Throw (Scene.player.transform.forward);
				EngineLoop.Run (1);
				break;
			case "quit":
				done = true;
				break;
			default:
				output.Write (Help);
				break;
			}
		} catch (Exception e) {
			// A missing word (IndexOutOfRangeException) or a bad number (FormatException) ends
			// here too, and Run still returns with the changes appended.
			output.WriteLine (e.GetType ().Name + ": " + e.Message);
		} finally {
			Console.SetOut (console);
		}
		// ToString of the StringWriter gives the captured text, which is followed by this call's
		// UI and scene changes.
		return output + Changes ();
	}

	public string Changes ()
	{
		StringWriter output = new StringWriter ();
		foreach (Text t in Scene.texts) {
			// A null, disabled or inactive Text counts as "(hidden)".
			string now = t != null && t.enabled && t.gameObject.activeInHierarchy ? t.text : "(hidden)";
			string before;
			// A Text seen before is reported when its value differs; one seen for the first time
			// is reported only if visible. So "Score: 0" showing prints once, and an unchanged
			// later call prints nothing.
			if (shown.TryGetValue (t, out before) ? before != now : now != "(hidden)") {
				output.WriteLine ("[ui] " + t.name + ": " + now);
			}
			// Recorded on every pass, hidden or not, so the next call compares against this value.
			shown [t] = now;
		}
		if (EngineLoop.sceneAsked != scene) {
			scene = EngineLoop.sceneAsked;
			output.WriteLine ("[scene] asked for " + scene);
		}
		return output.ToString ();
	}

	void Status (TextWriter output)
	{
		GameController game = GameController.instance;
		string input = "";
		// The ids of enabled mediators are joined with no separator, in list order.
		foreach (InputMediator m in InputMediationManager.instance.inputMediators) {
			if (m.enabled) {
				input += m.id;
			}
		}
		RoomSegment seg = RoomController.instance.currentRoom;
		// The room is the current segment's position or "outside", and the scene is "-" when none
		// was asked for.
		output.Write ("life {0:0.00}/{1:0.00}, kills {2}, eyes {3}, keys {4}, input {5}, room {6}, darkness {7:0.00}, scene {8}\n",
			game.playerLife.life, game.playerLife.maxLife, game.playerStats.kills, game.playerStats.eyes,
			CollectiblesInventory.instance.GetNumberOfItems (CollectibleItemType.Key), input,
			seg == null ? "outside" : P (seg.position), LightManager.instance.GetDarkness (), EngineLoop.sceneAsked ?? "-");
	}

	void Look (TextWriter output)
	{
		RoomSegment seg = RoomController.instance.currentRoom;
		if (seg == null) {
			output.WriteLine ("outside, at " + P (Me));
			return;
		}
		Room room = seg.partOfRoom;
		output.Write ("room of " + room.segments.Length + " segments:");
		foreach (RoomSegment s in room.segments) {
			output.Write (" " + P (s.position));
		}
		// Ends the segment line, adding the kill-room mark when it applies.
		output.WriteLine (room.isKillRoom ? " (kill room)" : "");
		foreach (RoomSegment s in room.segments) {
			foreach (KeyValuePair<Direction, Doorway> d in s.doorways) {
				// Doorways without a door are not listed.
				if (d.Value.door != null) {
					output.WriteLine ("  door " + d.Value.door.name + " " + d.Key + " of " + P (s.position) + ": "
					+ (d.Value.door.coll.enabled ? "closed" : "open") + (d.Value.door.locked ? ", locked" : ""));
				}
			}
		}
		House house = Scene.House;
		foreach (GameObject go in EngineLoop.Objects) {
			Vector3 pos = go.transform.position;
			Transform parent = go.transform.parent;
			// Skips inactive objects, children of doors and anything outside this room. IsInHouse
			// is tested before GetRoomsegment, so the lookup only gets positions inside the house.
			if (!go.activeInHierarchy || parent != null && parent.GetComponent<Door> () != null || !house.IsInHouse (pos) || house.GetRoomsegment (pos).partOfRoom != room) {
				continue;
			}
			// Each object is listed at most once, under the first kind that matches: living
			// furniture, then prop, then interactable.
			LivingFurniture living = go.GetComponent<LivingFurniture> ();
			if (living != null) {
				output.WriteLine ("  living " + go.name + " at " + P (pos) + ": " + (living.movement == null ? "not started" : living.movement.state.ToString ()));
			} else if (go.GetComponent<Prop> () != null) {
				output.WriteLine ("  prop " + go.name + " at " + P (pos));
			} else if (go.GetComponent<Interactable> () != null) {
				output.WriteLine ("  interactable " + go.name + " at " + P (pos));
			}
		}
	}
}
