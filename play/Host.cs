using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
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

	public bool done;
	Dictionary<Text, string> shown = new Dictionary<Text, string> ();
	string scene;

	static float F (string s)
	{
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
		Transform parent = c.transform.parent;
		return parent == null ? c.name : parent.name + "/" + c.name;
	}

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
		string[] a = line.Split (new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) {
			return "";
		}
		TextWriter console = Console.Out;
		StringWriter o = new StringWriter (CultureInfo.InvariantCulture);
		Console.SetOut (o);
		try {
			switch (a [0]) {
			case "frames":
				EngineLoop.Run (int.Parse (a [1]));
				break;
			case "click":
				EngineLoop.PressMouse (int.Parse (a [1]));
				EngineLoop.Run (1);
				break;
			case "key":
				EngineLoop.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), a [1], true));
				EngineLoop.Run (1);
				break;
			case "axis":
				EngineLoop.SetAxis (a [1], F (a [2]));
				EngineLoop.Run (1);
				break;
			case "goto":
				Scene.Goto (int.Parse (a [1]), int.Parse (a [2]), int.Parse (a [3]));
				EngineLoop.Run (2);
				o.WriteLine ("player at " + P (Me));
				break;
			case "at":
				Scene.player.transform.position = new Vector3 (F (a [1]), F (a [2]), F (a [3]));
				EngineLoop.Run (2);
				break;
			case "look":
				Look (o);
				break;
			case "status":
				Status (o);
				break;
			case "interact":
				Interactable it = Nearest<Interactable> (a [1]);
				o.WriteLine ("interact " + Name (it) + " at " + P (it.transform.position));
				it.Interact ();
				EngineLoop.Run (1);
				break;
			case "hover":
				Interactable hov = Nearest<Interactable> (a [1]);
				o.WriteLine ("hover " + Name (hov) + " " + a [2]);
				hov.Hover (a [2] == "on");
				EngineLoop.Run (1);
				break;
			case "hit":
				Hitable h = Nearest<Hitable> (a [1], x => x.HasDelegate () || x is Plank);
				o.WriteLine ("hit " + Name (h) + ": " + h.Hit (new HitData { hitBy = Scene.player.transform, hitPos = h.transform.position }));
				EngineLoop.Run (1);
				break;
			case "use":
				Prop used = Nearest<Prop> (a [1]);
				o.WriteLine ("use " + Name (used) + ": " + used.TryUse ());
				EngineLoop.Run (1);
				break;
			case "throw":
				Prop thrown = Nearest<Prop> (a [1]);
				o.WriteLine ("throw " + Name (thrown));
				thrown.Throw (Scene.player.transform.forward);
				EngineLoop.Run (1);
				break;
			case "quit":
				done = true;
				break;
			default:
				o.Write (Help);
				break;
			}
		} catch (Exception e) {
			o.WriteLine (e.GetType ().Name + ": " + e.Message);
		} finally {
			Console.SetOut (console);
		}
		return o + Changes ();
	}

	public string Changes ()
	{
		StringWriter o = new StringWriter ();
		foreach (Text t in Scene.texts) {
			string now = t != null && t.enabled && t.gameObject.activeInHierarchy ? t.text : "(hidden)";
			string before;
			if (shown.TryGetValue (t, out before) ? before != now : now != "(hidden)") {
				o.WriteLine ("[ui] " + t.name + ": " + now);
			}
			shown [t] = now;
		}
		if (EngineLoop.sceneAsked != scene) {
			scene = EngineLoop.sceneAsked;
			o.WriteLine ("[scene] asked for " + scene);
		}
		return o.ToString ();
	}

	void Status (TextWriter o)
	{
		GameController game = GameController.instance;
		string input = "";
		foreach (InputMediator m in InputMediationManager.instance.inputMediators) {
			if (m.enabled) {
				input += m.id;
			}
		}
		RoomSegment seg = RoomController.instance.currentRoom;
		o.Write ("life {0:0.00}/{1:0.00}, kills {2}, eyes {3}, keys {4}, input {5}, room {6}, darkness {7:0.00}, scene {8}\n",
			game.playerLife.life, game.playerLife.maxLife, game.playerStats.kills, game.playerStats.eyes,
			CollectiblesInventory.instance.GetNumberOfItems (CollectibleItemType.Key), input,
			seg == null ? "outside" : P (seg.position), LightManager.instance.GetDarkness (), EngineLoop.sceneAsked ?? "-");
	}

	void Look (TextWriter o)
	{
		RoomSegment seg = RoomController.instance.currentRoom;
		if (seg == null) {
			o.WriteLine ("outside, at " + P (Me));
			return;
		}
		Room room = seg.partOfRoom;
		o.Write ("room of " + room.segments.Length + " segments:");
		foreach (RoomSegment s in room.segments) {
			o.Write (" " + P (s.position));
		}
		o.WriteLine (room.isKillRoom ? " (kill room)" : "");
		foreach (RoomSegment s in room.segments) {
			foreach (KeyValuePair<Direction, Doorway> d in s.doorways) {
				if (d.Value.door != null) {
					o.WriteLine ("  door " + d.Value.door.name + " " + d.Key + " of " + P (s.position) + ": "
					+ (d.Value.door.coll.enabled ? "closed" : "open") + (d.Value.door.locked ? ", locked" : ""));
				}
			}
		}
		House house = Scene.House;
		foreach (GameObject go in EngineLoop.Objects) {
			Vector3 pos = go.transform.position;
			Transform parent = go.transform.parent;
			if (!go.activeInHierarchy || parent != null && parent.GetComponent<Door> () != null || !house.IsInHouse (pos) || house.GetRoomsegment (pos).partOfRoom != room) {
				continue;
			}
			LivingFurniture living = go.GetComponent<LivingFurniture> ();
			if (living != null) {
				o.WriteLine ("  living " + go.name + " at " + P (pos) + ": " + (living.movement == null ? "not started" : living.movement.state.ToString ()));
			} else if (go.GetComponent<Prop> () != null) {
				o.WriteLine ("  prop " + go.name + " at " + P (pos));
			} else if (go.GetComponent<Interactable> () != null) {
				o.WriteLine ("  interactable " + go.name + " at " + P (pos));
			}
		}
	}
}
