/*
 * Data for one cell of a room: its grid position, owning room and parent cell, path type and id,
 * the kind of each of its six sides, and the doorways, windows, lights, electrics, quest items and
 * furniture spots found in it. Wall kinds are read and written through a Direction, and furniture
 * feeds its prop spots into the two available lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomSegment
{
    public enum WallType { solid, door, open }
    public enum PathType { start, path, sidePath, last }

    public WorldPos position;
    public Room partOfRoom;
    public RoomSegment parent;
    public PathType type;
    public int pathId;
    public string pathTurn;
    public Direction outDirection = Direction.none;
    public Direction entranceDirection = Direction.none;
    public bool partOfSetFloorLayout;

    public WallType north;
    public WallType east;
    public WallType south;
    public WallType west;
    public WallType up;
    public WallType down;

    /// <summary>
    /// Keyed by side, so a cell holds at most one doorway per direction.
    /// </summary>
    public Dictionary<Direction, Doorway> doorways = new Dictionary<Direction, Doorway>();
    public List<KeyValuePair<Direction, WorldPos>> windows = new List<KeyValuePair<Direction, WorldPos>>();
    public List<Vector3> doorsOutsidePositions = new List<Vector3>();
    public List<Electrifiable> electrics = new List<Electrifiable>();
    public bool hasElectricity;
    public List<LightSource> lightSources = new List<LightSource>();
    public List<Cullable> cullables = new List<Cullable>();
    public List<QuestItem> questItems = new List<QuestItem>();
    public List<LivingFurniture> livingFurniture = new List<LivingFurniture>();
    public List<Transform> availablePropPositions = new List<Transform>();
    public List<Transform> availableClosedPropPositions = new List<Transform>();

    public WallType GetWallType(Direction dir)
    {
        switch (dir)
        {
            case Direction.north: return north;
            case Direction.east: return east;
            case Direction.south: return south;
            case Direction.west: return west;
            case Direction.up: return up;
            // Any other direction, Direction.none included, falls through to the down wall.
            default: return down;
        }
    }

    public void SetWallType(Direction dir, WallType wallType)
    {
        // Unlike GetWallType, a direction outside these six, such as none, changes nothing here.
        switch (dir)
        {
            case Direction.north: north = wallType; break;
            case Direction.east: east = wallType; break;
            case Direction.south: south = wallType; break;
            case Direction.west: west = wallType; break;
            case Direction.up: up = wallType; break;
            case Direction.down: down = wallType; break;
        }
    }

    /// <summary>
    /// Closed spots go into both lists, so they are also offered as ordinary spots; adding the same
    /// furniture twice lists its spots twice.
    /// </summary>
    public void AddPropPositions(Furniture furniture)
    {
        availablePropPositions.AddRange(furniture.propPositions);
        availablePropPositions.AddRange(furniture.closedPropPositions);
        availableClosedPropPositions.AddRange(furniture.closedPropPositions);
    }

    public bool HasDoorsOutside()
    {
        return doorsOutsidePositions.Count > 0;
    }
}
