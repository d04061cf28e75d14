/*
 * Writes a house's shell into the voxel World, all from the constructor. Each segment first gets
 * its floor slab, a ceiling if it is on the top floor, and its walls. Openings are then cut into
 * those walls by filling with air. Only after every segment is built are stairs placed, under
 * segments whose up wall is a door. Positions are worked out in house block coordinates and
 * shifted by data.worldPos when written or stored. Door openings also reserve furniture space
 * through the FurnitureCreator.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseWallCreator
{
    /// <summary>
    /// A door opening is doorWidth blocks wide and runs from one block above the floor slab up to
    /// doorHeight.
    /// </summary>
    private const int doorWidth = 4;
    private const int doorHeight = 6;
    /// <summary>
    /// Windows are 2x2 holes whose lower row is windowHeight blocks above the floor slab.
    /// </summary>
    private const int windowHeight = 4;

    private World world;
    private HouseData data;
    private House house;
    private FurnitureCreator furnitureCreator;
    private int roomSize = HouseCreator.roomSize;

    public HouseWallCreator(House house, FurnitureCreator furnitureCreator)
    {
        world = SingletonMonoBehaviour<World>.instance;
        data = house.data;
        this.house = house;
        this.furnitureCreator = furnitureCreator;

        foreach (RoomSegment seg in data.segments)
        {
            CreateSegment(seg);
        }

        // stairs last: their holes go through the slab of the floor above
        foreach (RoomSegment seg in data.segments)
        {
            if (seg.up != RoomSegment.WallType.door) continue;

            WorldPos above = seg.position + WorldPos.up;
            // top is null when the position above is out of range, and CreateStairs then treats
            // the hole as a way out.
            CreateStairs(seg, data.InRange(above) ? data.GetRoom(above) : null);
        }
    }

    private void CreateSegment(RoomSegment seg)
    {
        WorldPos origin = GetOrigin(seg);
        // The next floor's slab height. The top-floor ceiling goes here, and walls stop one block
        // below it.
        int top = data.GetFloorPosition(seg.position.y + 1);

        Fill(seg, Direction.down, origin, origin + new WorldPos(roomSize, 0, roomSize));
        // Only the top floor gets a ceiling here; lower segments are covered by the floor slab of
        // the segment above.
        if (seg.position.y == data.floorCount - 1)
        {
            Fill(seg, Direction.up, new WorldPos(origin.x, top, origin.z), new WorldPos(origin.x + roomSize, top, origin.z + roomSize));
        }

        // each segment builds its west and south walls, the segments at the edge also the outer east and north walls
        foreach (Direction dir in new Direction[] { Direction.west, Direction.south, Direction.east, Direction.north })
        {
            bool outer = !data.InRange(seg.position + DirectionHelper.DirToPos(dir));
            bool ownWall = dir == Direction.west || dir == Direction.south;
            // West and south walls are built unless open. East and north walls are built only at
            // the edge of the house, so an inner east or north wall comes from the neighbour's
            // west or south wall and nothing is filled twice.
            if (!(ownWall ? seg.GetWallType(dir) != RoomSegment.WallType.open : outer)) continue;

            // East walls sit at x + roomSize and north walls at z + roomSize, the boundary block
            // shared with the neighbour.
            WorldPos wall = origin + new WorldPos(dir == Direction.east ? roomSize : 0, 0, dir == Direction.north ? roomSize : 0);
            // The wall runs the full roomSize + 1 blocks along the boundary, from one block above
            // the floor slab to one below the next.
            Fill(seg, dir, Along(dir, wall, 0, 1), Along(dir, wall, roomSize, top - origin.y - 1));

            if (seg == data.startSegment && dir == Direction.south)
            {
                // The bottom middle of the door in world blocks, moved half a block and scaled by
                // the same 0.45 factor used for the stairs.
                Vector3 entrance = (data.worldPos + Along(dir, wall, roomSize / 2, 0)).ToVector3() + new Vector3(0.5f, 0.5f, 0);
                seg.doorsOutsidePositions.Add(entrance * 0.45f);
                // The start segment's south wall gets a door instead of a window, even though it
                // is an outer wall.
                CarveDoor(dir, wall);
            }
            else if (outer)
            {
                // The window is centred: with a roomSize of 8 the hole covers offsets 4 to 5 at
                // heights 4 to 5.
                int from = roomSize / 2;
                Fill(null, dir, Along(dir, wall, from, windowHeight), Along(dir, wall, from + 1, windowHeight + 1));
                // The stored position is the hole's far upper block, in world coordinates.
                seg.windows.Add(new KeyValuePair<Direction, WorldPos>(dir, data.worldPos + Along(dir, wall, from + 1, windowHeight + 1)));
            }
            else if (seg.GetWallType(dir) == RoomSegment.WallType.door)
            {
                Doorway doorway = seg.doorways[dir];
                doorway.position = data.worldPos + Along(dir, wall, roomSize / 2, 0);
                // A door type that was already chosen is kept; only None becomes Default.
                if (doorway.type == Doorway.DoorType.None)
                {
                    doorway.type = Doorway.DoorType.Default;
                }
                CarveDoor(dir, wall);
            }
        }
    }

    private void CarveDoor(Direction dir, WorldPos wall)
    {
        // The opening is centred: with a roomSize of 8, from is 8/2 - 4/2 + 1 = 3, so offsets 3 to
        // 6 are cleared at heights 1 to 6.
        int from = roomSize / 2 - doorWidth / 2 + 1;
        Fill(null, dir, Along(dir, wall, from, 1), Along(dir, wall, from + doorWidth - 1, doorHeight));

        // the way through the door stays free of furniture on both sides
        int depth = FurnitureCreator.spacing;
        bool alongX = dir == Direction.north || dir == Direction.south;
        // The corner starts depth blocks before the wall on the crossing axis, so the reserved box
        // is doorWidth along the wall and 2*depth+1 across it, centred on the wall.
        WorldPos corner = data.worldPos + Along(dir, wall, from, 1) - new WorldPos(alongX ? 0 : depth, 0, alongX ? depth : 0);
        furnitureCreator.FillFurnitureSpace(corner, alongX ? doorWidth : depth * 2 + 1, alongX ? depth * 2 + 1 : doorWidth);
    }

    private void CreateStairs(RoomSegment bottom, RoomSegment top)
    {
        // The prefab comes from the room style's stairs resource name.
        Stairs stairs = Object.Instantiate(Resources.Load<Stairs>(bottom.partOfRoom.GetRoomStyle().stairsResource));

        WorldPos corner = GetOrigin(bottom) + stairs.GetCorner(bottom, top);
        WorldPos hole = corner + stairs.holePosOffset;
        // The hole sits in the next floor's slab whatever the corner's y.
        hole.y = data.GetFloorPosition(bottom.position.y + 1);
        // The bounds are inclusive, giving holeSize.x by holeSize.z air blocks, one block thick.
        Fill(null, Direction.up, hole, hole + new WorldPos(stairs.holeSize.x - 1, 0, stairs.holeSize.z - 1));

        // From here on, corner and hole are world block coordinates.
        corner += data.worldPos;
        hole += data.worldPos;

        // The centre of the stairs' footprint, half a block above the corner, then scaled like the
        // other stored positions.
        Vector3 center = corner.ToVector3() + new Vector3(stairs.size.x - 1, 1, stairs.size.z - 1) * 0.5f;
        stairs.transform.position = center * 0.45f;
        stairs.transform.parent = house.transform;
        stairs.FillFurnitureSpace(corner + WorldPos.up, furnitureCreator);

        // With a segment above, furniture is kept off the floor around the top of the hole.
        // Without one, the hole's centre is recorded as a way out of the bottom segment.
        if (top != null)
        {
            furnitureCreator.FillFurnitureSpace(hole + WorldPos.up, stairs.holeSize.x, stairs.holeSize.z);
        }
        else
        {
            Vector3 exit = hole.ToVector3() + new Vector3(stairs.holeSize.x - 1, 1, stairs.holeSize.z - 1) * 0.5f;
            bottom.doorsOutsidePositions.Add(exit * 0.45f);
        }
    }

    private WorldPos GetOrigin(RoomSegment seg)
    {
        // x and z are scaled by roomSize, while y comes from the floor's own height, so floors
        // need not be evenly spaced.
        return new WorldPos(seg.position.x * roomSize, data.GetFloorPosition(seg.position.y), seg.position.z * roomSize);
    }

    // a block in the wall through wallOrigin that runs along x (north, south) or z (east, west)
    private WorldPos Along(Direction dir, WorldPos wallOrigin, int offset, int height)
    {
        bool alongX = dir == Direction.north || dir == Direction.south;
        return wallOrigin + new WorldPos(alongX ? offset : 0, height, alongX ? 0 : offset);
    }

    // fills the box between from and to (house block coordinates, inclusive) with walls of seg at dir, or air without seg
    private void Fill(RoomSegment seg, Direction dir, WorldPos from, WorldPos to)
    {
        BlockBrush2 brush = new BlockBrush2();
        if (seg != null)
        {
            brush.SetForWall(seg, dir, data);
        }

        for (int x = from.x; x <= to.x; x++)
        {
            for (int y = from.y; y <= to.y; y++)
            {
                for (int z = from.z; z <= to.z; z++)
                {
                    // With no segment every block is air, which is how doors and windows are cut
                    // into walls that were already filled.
                    Block block = seg == null ? new BlockAir() : new BlockMulti(brush, new WorldPos(x, y, z));
                    world.SetBlock(data.worldPos.x + x, data.worldPos.y + y, data.worldPos.z + z, block, true);
                }
            }
        }
    }
}
