/*
 * Stairs place themselves at the room centre by default; for example, roomSize 10 and size.x 4
 * give x 3. BothWallsOfType requires a wall type on both floors.
 */
using UnityEngine;

public class Stairs : FurnitureSpace {
	public WorldPos holePosOffset;
	public WorldPos holeSize;

	public virtual WorldPos GetCorner(RoomSegment bottomRoom, RoomSegment topRoom) {
		int roomS = HouseCreator.roomSize;
		return new WorldPos((roomS - size.x)/2, 0, (roomS - size.z)/2);
	}

	protected bool BothWallsOfType(Direction wallDir, RoomSegment bottomRoom, RoomSegment topRoom, RoomSegment.WallType wallType) {
		return bottomRoom.GetWallType(wallDir) == wallType && topRoom.GetWallType(wallDir) == wallType;
	}
}
