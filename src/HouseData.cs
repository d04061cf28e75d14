/*
 * Holds a generated house's segment grid, rooms and floor heights, and converts between floors and
 * block heights.
 */
using System.Collections.Generic;

public class HouseData
{
    public WorldPos worldPos;
    public RoomSegment[,,] segments;
    public int[] floorHeights;
    public List<Room> rooms = new List<Room>();
    public List<Room> questLocationsOrdered;
    public List<Room> roomsOrdered;
    public RoomSegment startSegment;

    public int floorCount
    {
        get { return floorHeights.Length; }
    }

    /// <summary>
    /// No bounds check here; call InRange first.
    /// </summary>
    public RoomSegment GetRoom(WorldPos segmentPos)
    {
        return segments[segmentPos.x, segmentPos.y, segmentPos.z];
    }

    public bool InRange(WorldPos segmentPos)
    {
        return segmentPos.x >= 0 && segmentPos.x < segments.GetLength(0) &&
               segmentPos.y >= 0 && segmentPos.y < segments.GetLength(1) &&
               segmentPos.z >= 0 && segmentPos.z < segments.GetLength(2);
    }

    /// <summary>
    /// Sums the heights of the floors below: with heights {4, 5, 6}, floor 2 starts at 9.
    /// </summary>
    public int GetFloorPosition(int floor)
    {
        int y = 0;
        for (int f = 0; f < floor; f++)
        {
            y += floorHeights[f];
        }
        return y;
    }

    /// <summary>
    /// Inverse of GetFloorPosition: with {4, 5, 6}, y 8 is floor 1 and y 9 is floor 2; values below
    /// 0 give floor 0, and heights above the top give the last floor.
    /// </summary>
    public int YPositionToFloor(int blockY)
    {
        int floor = 0;
        while (floor < floorCount - 1 && GetFloorPosition(floor + 1) <= blockY)
        {
            floor++;
        }
        return floor;
    }
}
