/*
 * Checks house generation for seed 1. It covers the segment grid, the blocks around segments and
 * doorways, furniture placed against walls, stairs in corners, weighted room-style picks and
 * painting rotation. All gathers every component of one type from the engine object list. Layout
 * writes each segment's wall types into one string, so two generated houses can be compared.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HouseTests : GameTest
{
	static IEnumerable<T> All<T> () where T : Component
	{
		return EngineLoop.Objects.Select (go => go.GetComponent<T> ()).Where (c => c != null);
	}

	/// <summary>
	/// Appends each segment's north, east and up values in array order. A second seed that builds a
	/// different house gives a different string.
	/// </summary>
	static string Layout ()
	{
		string s = "";
		foreach (RoomSegment seg in Scene.House.data.segments) {
			s += seg.north + " " + seg.east + " " + seg.up + ",";
		}
		return s;
	}

	[Fact]
	public void GameStartBuildsTheHouse ()
	{
		HouseData data = Scene.House.data;
		World world = World.instance;
		// The segment grid is 5 by 4 by 5. The middle dimension is the floor, matching position.y
		// elsewhere.
		Assert.Equal (new[] { 5, 4, 5 }, new[] { data.segments.GetLength (0), data.segments.GetLength (1), data.segments.GetLength (2) });
		foreach (RoomSegment s in data.segments) {
			Assert.Contains (s, s.partOfRoom.segments);
			Assert.Contains (s.partOfRoom, data.rooms);
			// Turns segment coordinates into the segment's block origin: x and z are scaled by
			// roomSize, and y comes from the floor lookup.
			WorldPos o = new WorldPos (s.position.x * HouseCreator.roomSize, data.GetFloorPosition (s.position.y), s.position.z * HouseCreator.roomSize);
			Assert.IsType<BlockMulti> (world.GetBlock (o + new WorldPos (8, 0, 1)));
			// The block at (0, 8, 1) on the west edge is a wall exactly when the west side is not
			// open.
			Assert.Equal (s.west != RoomSegment.WallType.open, world.GetBlock (o + new WorldPos (0, 8, 1)) is BlockWall);
			foreach (KeyValuePair<Direction, Doorway> d in s.doorways) {
				// Up and down doorways are skipped because they have no door frame to check.
				if (d.Key == Direction.up || d.Key == Direction.down) {
					continue;
				}
				Assert.IsType<BlockFurniture> (world.GetBlock (d.Value.position + WorldPos.up));
				Assert.IsType<BlockAir> (world.GetBlock (d.Value.position + WorldPos.up * 2));
				// A doorway is of the ElectricLocked type exactly when its door is a locked
				// ElectricLockDoor.
				Assert.Equal (d.Value.type == Doorway.DoorType.ElectricLocked, d.Value.door is ElectricLockDoor && d.Value.door.locked);
			}
		}
		Fusebox[] boxes = All<Fusebox> ().ToArray ();
		Assert.NotEmpty (boxes);
		// There is one fusebox per floor: the count of distinct floor numbers equals the count of
		// boxes.
		Assert.Equal (boxes.Length, boxes.Select (b => b.parentRoomSegment.position.y).Distinct ().Count ());
		Assert.All (boxes, b => Assert.Contains (b, b.parentRoomSegment.questItems));
		// The window count holds only for seed 1.
		Assert.Equal (79, All<Window> ().Count ());
		Assert.All (All<Lamp> (), l => Assert.Contains (l, Scene.House.GetRoomsegment (l.transform.position).lightSources));
		Assert.NotEmpty (All<Lamp> ());
		Assert.Contains (EngineLoop.Objects, go => go.name == "Skirting(Clone)");
		Assert.NotEmpty (All<LivingFurniture> ());
		Assert.NotEmpty (All<Present> ());
		Assert.NotEmpty (All<Prop> ());
		BlockBrush2 brush = new BlockBrush2 ();
		brush.SetForWall (data.GetRoom (new WorldPos (2, 1, 2)), Direction.down, data);
		// The south wall chosen for segment (2,1,2) must be the north wallpaper of the room
		// containing segment (2,1,1).
		Assert.Same (data.GetRoom (new WorldPos (2, 1, 1)).partOfRoom.GetRoomTileSet ().GetWallpaper (Direction.north), brush.south);

		string layout = Layout ();
		StringWriter log = new StringWriter ();
		// The console is captured so the room count printed by Build can be read. The finally
		// block restores it even if Build throws, so later tests do not write into the discarded
		// writer.
		TextWriter console = System.Console.Out;
		System.Console.SetOut (log);
		try {
			Scene.Build (2);
		} finally {
			System.Console.SetOut (console);
		}
		// The trailing space stops, for example, a count of 1 from matching "Room count: 12".
		Assert.Contains ("Room count: " + Scene.House.data.rooms.Count + " ", log.ToString ());
		Assert.NotEqual (layout, Layout ());
	}

	[Fact]
	public void FurnitureStandsAlongWallsHangsOrStaysInside ()
	{
		HouseData data = Scene.House.data;
		// No segment holds more than one living furniture.
		Assert.All (data.segments.Cast<RoomSegment> (), s => Assert.InRange (s.livingFurniture.Count, 0, 1));
		foreach (Furniture f in All<Furniture> ()) {
			RoomSegment s = Scene.House.GetRoomsegment (f.transform.position);
			// Dividing by 0.45 gives block units in q. p is the same position relative to the
			// segment's origin.
			Vector3 q = f.transform.position / 0.45f, p = q - new Vector3 (s.position.x * HouseCreator.roomSize, data.GetFloorPosition (s.position.y), s.position.z * HouseCreator.roomSize);
			Vector3 front = f.transform.forward;
			// depth is the distance into the segment along the axis the piece faces.
			float depth = Mathf.Abs (front.x) > 0.5f ? p.x : p.z;
			// A piece facing negative x or z is measured from the opposite wall: depth becomes
			// roomSize minus depth.
			if (front.x + front.z < 0) {
				depth = HouseCreator.roomSize - depth;
			}
			// Every piece rests 0.5 blocks above its hanging height.
			Assert.Equal (f.hangingHeight + 0.5f, p.y, 2);
			if (f.hangingHeight > 0) {
				// Hanging pieces sit 0.5 blocks from the wall and standing pieces 2 blocks from
				// it. Destroyable pieces may stand anywhere.
				Assert.Equal (0.5f, depth, 2);
				continue;
			}
			if (!(f is DestroyableFurniture)) {
				Assert.Equal (2, depth, 2);
			}
			// The offsets of +0.5 and +1 select the block cell one above the piece's base, and
			// that cell must be a furniture block.
			Assert.IsType<BlockFurniture> (World.instance.GetBlock (Mathf.FloorToInt (q.x + 0.5f), Mathf.FloorToInt (q.y + 1), Mathf.FloorToInt (q.z + 0.5f)));
		}

		int stairs = 0;
		foreach (Stairs st in All<Stairs> ()) {
			RoomSegment b = Scene.House.GetRoomsegment (st.transform.position);
			// Stairs on the top floor have no segment above them and are skipped.
			if (!data.InRange (b.position + WorldPos.up)) {
				continue;
			}
			RoomSegment t = data.GetRoom (b.position + WorldPos.up);
			// both is true when a side is solid on this floor and on the floor above.
			System.Func<Direction, bool> both = d => b.GetWallType (d) == RoomSegment.WallType.solid && t.GetWallType (d) == RoomSegment.WallType.solid;
			Vector3 c = st.transform.position / 0.45f - new Vector3 (b.position.x * HouseCreator.roomSize, 0, b.position.z * HouseCreator.roomSize);
			// Stairs centred along x must not stand in any corner that is walled on both floors.
			// Stairs beside a wall must be in the corner whose two walls are solid on both floors,
			// with x < 4 meaning west and z < 4 meaning south.
			if (c.x > 4 && c.x < 9) {
				Assert.False (both (Direction.west) && both (Direction.north) || both (Direction.east) && both (Direction.north)
				|| both (Direction.east) && both (Direction.south) || both (Direction.west) && both (Direction.south));
			} else {
				Assert.True (both (c.x < 4 ? Direction.west : Direction.east) && both (c.z < 4 ? Direction.south : Direction.north));
				stairs++;
			}
		}
		// At least one corner staircase must have been checked.
		Assert.True (stairs > 0);
	}

	[Fact]
	public void RoomStylePicksByWeightUpToItsMax ()
	{
		RoomStyle kitchen = Resources.Load<RoomStyle> ("RoomStyles/Rooms/Kitchen");
		RoomStyle style = kitchen.CreateInstance ();
		Dictionary<string, int> picks = new Dictionary<string, int> { { "Table", 0 }, { "Dresser", 0 }, { "Chair", 0 } };
		// Over 5000 picks Table comes out about 40% of the time (1800 to 2200) and Dresser about
		// 20% (850 to 1150). Any other pick would fail the dictionary indexer, so the rest are
		// Chair.
		for (int i = 0; i < 5000; i++) {
			picks [style.GetFurniture ()]++;
		}
		Assert.InRange (picks ["Table"], 1800, 2200);
		Assert.InRange (picks ["Dresser"], 850, 1150);
		Assert.Equal ("WallCabinet", style.GetHangingFurniture ());
		Assert.Equal ("Chair", style.GetDestroyableFurniture ());
		// After one Table and four Chair decrements, those two are used up while Dresser stays
		// available. Every one of the next 100 picks must then be Dresser.
		style.DecreaseFurnitureAmount ("Table");
		style.DecreaseFurnitureAmount ("Dresser");
		for (int i = 0; i < 4; i++) {
			style.DecreaseFurnitureAmount ("Chair");
		}
		for (int i = 0; i < 100; i++) {
			Assert.Equal ("Dresser", style.GetFurniture ());
		}
		Assert.Null (style.GetDestroyableFurniture ());
		Assert.Equal ("Chair", kitchen.CreateInstance ().GetDestroyableFurniture ());
	}

	[Fact]
	public void PaintingsUseEveryPictureBeforeRepeating ()
	{
		Dictionary<string, int> shown = new Dictionary<string, int> ();
		foreach (Painting p in All<Painting> ()) {
			// The texture of the second MeshRenderer names the picture shown.
			string name = p.GetComponentsInChildren<MeshRenderer> () [1].material.mainTexture.name;
			shown [name] = shown.GetValueOrDefault (name) + 1;
		}
		Assert.Equal (new[] { "Landscape", "Portrait", "StillLife" }, shown.Keys.OrderBy (k => k));
		// The counts differ by at most one, so no picture repeats before every picture has been
		// used.
		Assert.InRange (shown.Values.Max () - shown.Values.Min (), 0, 1);
		UniqueResourceManager unique = UniqueResourceManager.instance;
		// Draws until the total is a multiple of three. For example, 7 shown means 2 more draws,
		// reaching 9. The next three draws then form a fresh round of three distinct pictures.
		for (int i = shown.Values.Sum (); i % 3 != 0; i++) {
			unique.GetRandomResourceName ("Paintings");
		}
		HashSet<string> next = new HashSet<string> ();
		for (int i = 0; i < 3; i++) {
			next.Add (unique.GetRandomResourceName ("Paintings"));
		}
		Assert.Equal (new[] { "Paintings/Landscape", "Paintings/Portrait", "Paintings/StillLife" }, next.OrderBy (k => k));
	}
}
