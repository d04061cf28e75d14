/*
 * Puts spiral stairs into a room corner where both floors have solid walls on the two adjoining
 * sides, and turns the stairs to fit. With no top room or no such corner, it uses the centred
 * placement from Stairs. Its furniture space is padded on every side.
 */
using UnityEngine;

public class SpiralStairs : Stairs {
	public override WorldPos GetCorner(RoomSegment bottomRoom, RoomSegment topRoom) {
		if (topRoom == null) {
			return base.GetCorner(bottomRoom, topRoom);
		}

		RoomSegment.WallType targetType = RoomSegment.WallType.solid;
		bool westWalls = BothWallsOfType(Direction.west, bottomRoom, topRoom, targetType);
		bool northWalls = BothWallsOfType(Direction.north, bottomRoom, topRoom, targetType);
		bool southWalls = BothWallsOfType(Direction.south, bottomRoom, topRoom, targetType);
		bool eastWalls = BothWallsOfType(Direction.east, bottomRoom, topRoom, targetType);

		int roomS = HouseCreator.roomSize;
		WorldPos corner = null;
		// Corners are tried in the order north-west, north-east, south-east, south-west, and the
		// first match wins.
		if (westWalls && northWalls) {
			// For example, roomSize 10 and holeSize.z 3 give corner (1, 0, 7).
			corner = new WorldPos(1, 0, roomS - holeSize.z);
			// Rotate adds to the current rotation, so calling GetCorner again would turn the
			// stairs further.
			transform.Rotate(Vector3.up * 270);
		} else if (eastWalls && northWalls) {
			corner = new WorldPos(roomS - holeSize.x, 0, roomS - holeSize.z);
		} else if (eastWalls && southWalls) {
			corner = new WorldPos(roomS - holeSize.x, 0, 1);
			transform.Rotate(Vector3.up * 90);
		} else if (westWalls && southWalls) {
			corner = new WorldPos(1, 0, 1);
			transform.Rotate(Vector3.up * 180);
		} else {
			corner = base.GetCorner(bottomRoom, topRoom);
		}

		Debug.Log("stairs:" + corner);

		return corner;
	}

	public override void FillFurnitureSpace(WorldPos corner, FurnitureCreator furnitureCreator) {
		int padding = 2;
		// With padding 2, a 3 by 3 size becomes 7 by 7 and the corner shifts by (-2, 0, -2).
		WorldPos newSize = size + new WorldPos(padding * 2, 0, padding * 2);
		FillFurnitureSpace(corner + new WorldPos(-padding, 0, -padding), furnitureCreator, newSize);
	}
}
