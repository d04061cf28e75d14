/*
 * A group of room segments that share a style, doors and living furniture. The constructor links
 * each segment back to the room, and the type, pathType and doorCount properties are recomputed
 * from the segments' doorways and path types on every read. Kill-room handling marks the room and
 * its furniture, counts the remaining furniture as it dies, and closes, locks or unlocks each
 * distinct door found through GetDoors.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room
{
    public enum RoomType { normal, deadend, funnel }

    /// <summary>
    /// Fewest living furniture a room needs before TryMakeKillRoom accepts it.
    /// </summary>
    private const int minKillRoomFurniture = 2;

    public RoomSegment[] segments;
    public bool isKillRoom;

    private RoomStyle style;

    public Room(RoomSegment[] segments, bool bigEnoughToBeSidepath = false)
    {
        this.segments = segments;
        // Back reference for code that starts from a segment, such as DoorShootMovement finding
        // its room style.
        foreach (RoomSegment seg in segments)
        {
            seg.partOfRoom = this;
        }
    }

    /// <summary>
    /// A single door makes a dead end; two doors on a main path with at least one horizontal
    /// doorway make a funnel; everything else is normal.
    /// </summary>
    public RoomType type
    {
        get
        {
            if (doorCount == 1) return RoomType.deadend;
            if (doorCount == 2 && pathType == RoomSegment.PathType.path && GetHorizontalDoorway() != null) return RoomType.funnel;
            return RoomType.normal;
        }
    }

    /// <summary>
    /// A start or last segment decides at once, taking whichever comes first; otherwise any path
    /// segment makes the result path, and only side path segments leave it sidePath.
    /// </summary>
    public RoomSegment.PathType pathType
    {
        get
        {
            RoomSegment.PathType pathType = RoomSegment.PathType.sidePath;
            foreach (RoomSegment seg in segments)
            {
                if (seg.type == RoomSegment.PathType.start || seg.type == RoomSegment.PathType.last) return seg.type;
                if (seg.type == RoomSegment.PathType.path) pathType = seg.type;
            }
            return pathType;
        }
    }

    /// <summary>
    /// Counts the doorway entries of all segments, up and down included.
    /// </summary>
    public int doorCount
    {
        get
        {
            int count = 0;
            foreach (RoomSegment seg in segments)
            {
                count += seg.doorways.Count;
            }
            return count;
        }
    }

    /// <summary>
    /// Stores the instance CreateInstance returns, not the style passed in; GetRoomStyle and
    /// GetRoomTileSet need this call first.
    /// </summary>
    public void SetRoomStyle(RoomStyle style)
    {
        this.style = style.CreateInstance();
    }

    public RoomStyle GetRoomStyle()
    {
        return style;
    }

    public RoomTileSet GetRoomTileSet()
    {
        return style.tileSet;
    }

    /// <summary>
    /// The floor is taken from the first segment's y position.
    /// </summary>
    public int GetFloor()
    {
        return segments[0].position.y;
    }

    public int GetPathId()
    {
        return segments[0].pathId;
    }

    /// <summary>
    /// First non-vertical doorway in segment order, or null when the room has only up or down
    /// doorways or none at all.
    /// </summary>
    public Doorway GetHorizontalDoorway()
    {
        foreach (RoomSegment seg in segments)
        {
            foreach (KeyValuePair<Direction, Doorway> pair in seg.doorways)
            {
                if (pair.Key != Direction.up && pair.Key != Direction.down) return pair.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// For each segment takes the distance to its nearest segment with a doorway and keeps the
    /// largest; ties keep the earlier segment. With no doorway segments every distance stays
    /// int.MaxValue and the first segment is returned.
    /// </summary>
    public RoomSegment GetSegmentFurthestFromDoor()
    {
        RoomSegment furthest = segments[0];
        int furthestDistance = -1;
        foreach (RoomSegment seg in segments)
        {
            int distance = int.MaxValue;
            foreach (RoomSegment doorSeg in segments)
            {
                if (doorSeg.doorways.Count > 0)
                {
                    distance = Mathf.Min(distance, HouseRoomGenerator.NumberOfSegmentsBetween(seg, doorSeg));
                }
            }
            if (distance > furthestDistance)
            {
                furthestDistance = distance;
                furthest = seg;
            }
        }
        return furthest;
    }

    public void ActivateLivingFurniture()
    {
        // Kill rooms are skipped here; WakeAllFurniture has no such check.
        if (isKillRoom) return;

        foreach (RoomSegment seg in segments)
        {
            foreach (LivingFurniture lf in seg.livingFurniture)
            {
                lf.Activate();
            }
        }
    }

    // a kill room locks the player in with its living furniture: every doorway needs a door
    public bool TryMakeKillRoom(bool allowed)
    {
        // Refuses when not allowed or with fewer than two living furniture; e.g. one furniture
        // returns false.
        if (!allowed || GetFurnitureLeft() < minKillRoomFurniture) return false;

        foreach (RoomSegment seg in segments)
        {
            // Any up or down doorway disqualifies the room.
            if (seg.doorways.ContainsKey(Direction.up) || seg.doorways.ContainsKey(Direction.down)) return false;
        }

        // Set only after all checks pass, so a false result leaves the room and its furniture
        // untouched.
        isKillRoom = true;
        foreach (RoomSegment seg in segments)
        {
            foreach (LivingFurniture lf in seg.livingFurniture)
            {
                lf.isInKillRoom = true;
            }
        }
        return true;
    }

    public bool CheckKillRoomFurniture()
    {
        foreach (RoomSegment seg in segments)
        {
            // Drops null entries, then reports whether any furniture remains.
            seg.livingFurniture.RemoveAll(lf => lf == null);
        }
        return GetFurnitureLeft() > 0;
    }

    public void CloseAllDoors()
    {
        foreach (Door door in GetDoors().Keys)
        {
            door.Close();
        }
    }

    public void LockMysteriousForce()
    {
        foreach (KeyValuePair<Door, Direction> pair in GetDoors())
        {
            // Each door is locked with the offset of the direction opposite its doorway, e.g. a
            // north doorway passes WorldPos.south.
            pair.Key.LockByForce(true, DirectionHelper.DirToPos(DirectionHelper.Opposite(pair.Value)));
        }
    }

    public void UnlockMysteriousForce()
    {
        foreach (Door door in GetDoors().Keys)
        {
            door.LockByForce(false);
        }
    }

    public int GetFurnitureLeft()
    {
        int count = 0;
        foreach (RoomSegment seg in segments)
        {
            count += seg.livingFurniture.Count;
        }
        return count;
    }

    /// <summary>
    /// Removes the furniture from every segment and returns how many remain, e.g. 3 left becomes 2.
    /// </summary>
    public int FurnitureKilled(LivingFurniture livingFurniture)
    {
        foreach (RoomSegment seg in segments)
        {
            seg.livingFurniture.Remove(livingFurniture);
        }
        return GetFurnitureLeft();
    }

    public void WakeAllFurniture()
    {
        foreach (RoomSegment seg in segments)
        {
            foreach (LivingFurniture lf in seg.livingFurniture)
            {
                // Activates with true and wakes the movement, even in a kill room.
                lf.Activate(true);
                lf.movement.Wakeup();
            }
        }
    }

    /// <summary>
    /// Dictionary keys list each door once even when several segments' doorways share it, keeping
    /// the first direction seen; doorways without a door are skipped.
    /// </summary>
    private Dictionary<Door, Direction> GetDoors()
    {
        Dictionary<Door, Direction> doors = new Dictionary<Door, Direction>();
        foreach (RoomSegment seg in segments)
        {
            foreach (KeyValuePair<Direction, Doorway> pair in seg.doorways)
            {
                if (pair.Value.door != null && !doors.ContainsKey(pair.Value.door)) doors.Add(pair.Value.door, pair.Key);
            }
        }
        return doors;
    }
}
