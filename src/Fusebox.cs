/*
 * Acts as a fuse-box quest item. Interacting electrifies every room segment on its floor, flips
 * the lever and refreshes the lighting. It also holds a circuit mini-game on a diode grid, run
 * from Update through the "fusebox" input mediator while the component is enabled. In the game a
 * lit point steps one cell at a time in the last pressed direction, cannot enter lit cells, and
 * electrifies each new segment it enters. Start waits three frames, reads segments from the house
 * at the world origin, then disables the component. Update depends on display, which SetupDisplay
 * builds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(Interactable))]
public class Fusebox : QuestItem {
	#region Circuitry

	/// <summary>
	/// The number of grid cells per segment side. The grid adds one extra line so neighbouring
	/// segments share wall lines.
	/// </summary>
	const int roomSize = 5;

	public Transform displayAnchor;
	public Diode displayDiodePrefab;

	public float diodeSpacing;

	public CameraPoint cameraPoint;
	public Transform lever;

	[Header("Diode colors")]
	public Color off;
	public Color wall;
	public Color litWall;
	#endregion

	private Diode[,] display;

	[HideInInspector]
	public RoomSegment parentRoomSegment;
	private RoomSegment[,,] segments;
	private InputMediator input;
	private WorldPos circuit;
	private WorldPos circuitDir = new WorldPos(0, 0, 0);

	private float moveTimer;

	private List<RoomSegment> segmentsWithElectricity = new List<RoomSegment>();

	IEnumerator Start() {
		GetComponent<Interactable>().OnInteraction += OnInteraction;

		input = InputMediationManager.instance.GetMediator("fusebox");

		// wait for furnitures to finish editing current room
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// get the actual, changed, segments
		House house = HouseManager.instance.GetHouseFromWorldPosition(new Vector3(0, 0, 0));
		segments = house.data.segments;

		// Kept disabled so Update runs only while the mini-game is active.
		enabled = false;
	}

	void Update() {
		if (!input.enabled) return;

		if (input.GetButtonDown("Horizontal")) {
			float axis = input.GetAxisRaw("Horizontal");
			circuitDir = axis > 0 ? WorldPos.east : WorldPos.west;
		} else if (input.GetButtonDown("Vertical")) {
			float axis = input.GetAxisRaw("Vertical");
			circuitDir = axis > 0 ? WorldPos.up : WorldPos.down;
		}

		// Gives about seven steps per second. Subtracting 1 instead of resetting keeps the
		// leftover time.
		moveTimer += Time.deltaTime * 7;
		if (moveTimer > 1) {
			moveTimer -= 1;
			WorldPos newCircuit = circuit + circuitDir;
			// Clamping holds the point on the grid edges. The first display index is treated as x.
			newCircuit.x = Mathf.Clamp(newCircuit.x, 0, display.GetLength(0) - 1);
			newCircuit.y = Mathf.Clamp(newCircuit.y, 0, display.GetLength(1) - 1);

			if (!display[newCircuit.x, newCircuit.y].isLit) {
				// Min with length minus 2 maps the last grid line onto the last segment. Example:
				// with two segments the grid is 11 wide, and x 10 becomes 9, then 9/5 = 1. The y
				// index selects the fusebox's floor.
				RoomSegment oldSegment = segments[Mathf.Min(circuit.x, display.GetLength(0) - 2)/roomSize, parentRoomSegment.position.y, Mathf.Min(circuit.y, display.GetLength(1) - 2)/roomSize];

				Diode oldPos = display[circuit.x, circuit.y];
				// Cells already passed keep a trail colour: litWall on walls, white elsewhere.
				oldPos.LitColor(oldPos.type == Diode.DiodeType.Wall ? litWall : Color.white);
				circuit = newCircuit;
				display[circuit.x, circuit.y].LitColor(Color.yellow);

				RoomSegment newSegment = segments[Mathf.Min(circuit.x, display.GetLength(0) - 2)/roomSize, parentRoomSegment.position.y, Mathf.Min(circuit.y, display.GetLength(1) - 2)/roomSize];

				// Electrifies only when the point crosses into a different segment that has no
				// power yet.
				if (newSegment != oldSegment) {
					if (!segmentsWithElectricity.Contains(newSegment)) {
						ElectrifySegment(newSegment);
					}
				}
			}
		}

		if (input.GetKeyDown(KeyCode.E)) {
			Exit();
		}
	}

	/// <summary>
	/// Marks the segment powered, unlocks each ElectricLockDoor on its doorways and switches on
	/// every registered Electrifiable.
	/// </summary>
	private void ElectrifySegment(RoomSegment seg) {
		if (!segmentsWithElectricity.Contains(seg)) {
			segmentsWithElectricity.Add(seg);
		}

		seg.hasElectricity = true;

		foreach (KeyValuePair<Direction, Doorway> kv in seg.doorways) {
			ElectricLockDoor d = kv.Value.door as ElectricLockDoor;
			// Unity's bool conversion is false when the doorway's door is not an ElectricLockDoor.
			if (d) {
				d.Unlock();
			}
		}

		foreach (Electrifiable ele in seg.electrics) {
			ele.SetElectrify(true);
		}
	}

	private void Exit() {
		Debug.Log("exit");
		InputMediationManager.instance.SetCurrentMediator("player");
		enabled = false;
		CameraController.instance.DefaultPoint();
	}

	#region Setup display
	/// <summary>
	/// Example: 2 by 3 segments give width 11 and height 16. Every diode starts as an unlit floor
	/// cell, placed z steps left and x steps up from displayAnchor.
	/// </summary>
	private void SetupDisplay() {
		int width = (segments.GetLength(0)) * roomSize + 1;
		int height = (segments.GetLength(2)) * roomSize + 1;
		display = new Diode[height, width];
		for (int x = 0; x < width; x++) {
			for (int z = 0; z < height; z++) {
				Diode diode = Instantiate(displayDiodePrefab);
				diode.transform.parent = displayAnchor;
				diode.transform.localPosition = new Vector3(z * -diodeSpacing, x * diodeSpacing, 0);
				diode.transform.localRotation = Quaternion.identity;
				diode.BackColor(off);
				diode.type = Diode.DiodeType.Floor;
				display[z, x] = diode;
			}
		}

		for (int i = 0; i < segments.GetLength(0); i++) {
			for (int j = 0; j < segments.GetLength(2); j++) {
				RenderSegment(j, i);
			}
		}
	}

	private void RenderSegment(int x, int y) {
		RoomSegment s = segments[x, parentRoomSegment.position.y, y];
		int startX = x * roomSize;
		int startY = y * roomSize;

		// Each segment draws its four walls on lines it shares with its neighbours.
		RenderWall(startX, startY, s.west, false);
		RenderWall(startX, startY + roomSize, s.north, true);
		RenderWall(startX + roomSize, startY, s.east, false);
		RenderWall(startX, startY, s.south, true);
	}

	private void RenderWall(int startX, int startY, RoomSegment.WallType wallType, bool xDir) {
		if (wallType == RoomSegment.WallType.open) {
			return;
		}

		for (int i = 0; i < 6; i++) {
			// A door wall leaves diodes 2 and 3, the middle of its six, unlit as the opening.
			if (wallType == RoomSegment.WallType.door && (i == 3 || i == 2)) {
				continue;
			}

			// xDir walks along the first display index, otherwise along the second.
			int wallX = startX + (xDir ? i : 0);
			int wallY = startY + (!xDir ? i : 0);
			display[wallX, wallY].BackColor(wall);
			display[wallX, wallY].type = Diode.DiodeType.Wall;
		}
	}

	#endregion

	void OnInteraction() {
		TurnElectricityOnFloor();
		Debug.Log("ele");
		MessageUI.instance.ShowMessage("Electricity on");
		// Restarts the lever animation if it is already flipping.
		StopAllCoroutines();
		StartCoroutine(FlipRoutine());
		LightManager.instance.OnEnterNewRoom(parentRoomSegment);
	}

	IEnumerator FlipRoutine() {
		float duration = 0.7f;
		float timer = 0f;
		AnimationCurve curve = GameController.instance.closeCurve;
		while (timer < duration) {
			timer += Time.deltaTime;
			float time = Mathf.Clamp01(timer / duration);

			float lerp = curve.Evaluate(time);

			Vector3 rotation = Vector3.zero;
			// The lever turns from 0 to -180 degrees about x, following the curve.
			rotation.x = lerp * -180;
			lever.localEulerAngles = rotation;
			yield return null;
		}
	}

	private void TurnElectricityOnFloor() {
		if (parentRoomSegment == null) {
			return;
		}
		for (int i = 0; i < segments.GetLength(0); i++) {
			for (int j = 0; j < segments.GetLength(2); j++) {
				RoomSegment seg = segments[i, parentRoomSegment.position.y, j];
				ElectrifySegment(seg);
			}
		}
	}

	/// <summary>
	/// Returns the middle cell of the parent segment: x = segment x * 5 + 2 and y = segment z * 5 +
	/// 2. Example: segment (1, 0, 2) gives x 7 and y 12.
	/// </summary>
	private WorldPos GetStartPos() {
		WorldPos startPos = new WorldPos(parentRoomSegment.position);
		startPos.x *= roomSize;
		startPos.x += 2;

		startPos.y = startPos.z * roomSize + 2;

		return startPos;
	}
}
