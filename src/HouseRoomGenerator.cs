/*
 * Builds a house layout as a 3D grid of room segments, in four stages that GenerateHouse runs in a
 * fixed order. A walker first carves doorways from a fixed start segment, following a scripted
 * list of directions and then random moves into unvisited segments. It then branches side paths
 * off visited segments until no unvisited segment or no branch point is left. The turn letters
 * recorded along the walk are matched against patterns to merge neighbouring segments into
 * multi-segment rooms, and leftover segments are merged into a neighbour or kept as single rooms.
 * Finally the main path is scanned for quest rooms, and the rooms are listed in the order their
 * segments were first reached.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// - Generate path
/// - Add rooms
/// - Connect rooms
/// </summary>
public class HouseRoomGenerator
{
    /// <summary>Work in progress</summary>
    private HouseData house;
    /// <summary>All the rooms that are not on the path</summary>
    private List<RoomSegment> roomsNotOnPath;
    /// <summary>The ordered path(equal to a decision made)</summary>
    private List<RoomSegment> roomsOrderedByPath;
    /// <summary>The rooms in the order of the path, with sidepaths included</summary>
    private List<RoomSegment> allRoomsInOrder;
    /// <summary>Holds all the rooms that can start a new path</summary>
    private Dictionary<int, RoomSegment> pathStartSegments;
    /// <summary>Chance of trying a vertical move while on a side path</summary>
    private float verticalSidePathWeight = 0.2f;

    /// <summary>
    /// Controls the generation.
    /// </summary>
    public HouseData GenerateHouse(int[] floorHeights, WorldPos position)
    {
        int floorCount = floorHeights.Length;
        house = new HouseData();
        house.worldPos = position;
        // Indexed [x, floor, z], so each floor is a square of roomsPerWall by roomsPerWall
        // segments.
        house.segments = new RoomSegment[HouseCreator.roomsPerWall, floorCount, HouseCreator.roomsPerWall];
        house.floorHeights = floorHeights;

        // The order matters: ConnectRooms reads the turn letters and path lists that GeneratePaths
        // fills, FindQuestLocations reads the rooms ConnectRooms creates, and OrderRooms reads
        // partOfRoom of every segment.
        GeneratePaths();
        ConnectRooms();

        FindQuestLocations();

        OrderRooms();

        return house;
    }

    /// <summary>
    /// Part one of house generation.
    /// Creates segments, generates structure and establishes path cohesion.
    /// </summary>
    private void GeneratePaths()
    {
        // initialize lists
        roomsNotOnPath = new List<RoomSegment>();
        roomsOrderedByPath = new List<RoomSegment>();
        allRoomsInOrder = new List<RoomSegment>();
        pathStartSegments = new Dictionary<int, RoomSegment>();
        // Segments not yet visited by any walk. The outer loop runs until this is empty, and
        // membership decides whether a move entered a new segment.
        List<RoomSegment> notInSidePath = new List<RoomSegment>();
        // initialize segments in the house
        for (int y = 0; y < house.floorCount; y++)
        {
            for (int x = 0; x < HouseCreator.roomsPerWall; x++)
            {
                for (int z = 0; z < HouseCreator.roomsPerWall; z++)
                {
                    RoomSegment seg = new RoomSegment();
                    seg.position = new WorldPos(x, y, z);
                    house.segments[x, y, z] = seg;
                    notInSidePath.Add(seg);
                    roomsNotOnPath.Add(seg);
                }
            }
        }

        // set start point
        WorldPos position = new WorldPos(2, 0, 0);
        // The walk begins at x 2, z 0 on the ground floor, which is also a segment of the fixed
        // floor-0 room built in GetRoomsFromFloorLayout.
        RoomSegment currentSegment = house.segments[position.x, position.y, position.z];
        currentSegment.type = RoomSegment.PathType.start;
        house.startSegment = currentSegment;

        int safetyCounter = notInSidePath.Count + 10;
        bool noNewPathEntries = false;
        // Fed to GetPathTurn and reset to none on each new branch, so the first move of every path
        // gets the letter "x".
        Direction lastDirection = Direction.none;
        // pathId is the id stamped on visited segments, with 0 for the main path; pathIdIndex is
        // the highest id handed out so far.
        int pathId = 0;
        int pathIdIndex = 0;
        // Insertion point in allRoomsInOrder for the next newly visited segment.
        int currentIndex = 0;
        // list to keep track of wich pathIds are only one ways (and which pathid to set it to).
        Dictionary<int, Doorway> onewayPaths = new Dictionary<int, Doorway>();
        // Maps each id created by a down move to the id of the path it left, resolved to the root.
        // Path 0 going down creates id 1, mapped to 0; if id 1 later goes down creating id 3,
        // toChange[1] is 0, so 3 also maps to 0.
        Dictionary<int, int> toChange = new Dictionary<int, int>();
        // Set order of directions, should be provided or generated random based on set criteria.
        List<Direction> directionLayout = new List<Direction>();
        // Consumed front to back before any random move. From (2,0,0) it walks (1,0,0), (1,0,1),
        // (2,0,1), (2,0,2) to (2,0,4), (1,0,4), then up to (1,1,4) and east to (4,1,4), covering
        // most segments of the two fixed layout rooms.
        directionLayout.Add(Direction.west);
        directionLayout.Add(Direction.north);
        directionLayout.Add(Direction.east);
        directionLayout.Add(Direction.north);
        directionLayout.Add(Direction.north);
        directionLayout.Add(Direction.north);
        directionLayout.Add(Direction.west);
        directionLayout.Add(Direction.up);
        directionLayout.Add(Direction.east);
        directionLayout.Add(Direction.east);
        directionLayout.Add(Direction.east);
        List<RoomSegment> pathStarts = new List<RoomSegment>();

        // Caps down moves at two; once it reaches zero, verticalWeight stays 0 and side paths stop
        // moving vertically.
        int oneWaysLeft = 2;

        // As long as we still have not added all segments
        while (notInSidePath.Count > 0 && safetyCounter > 0)
        {
            // if this is the first encounter set the order for when the room "unveils" for the player.
            if (notInSidePath.Remove(currentSegment))
            {
                // Inserting at the walker's index places a side path's segments right after its
                // branch point in reveal order, ahead of later main-path segments.
                allRoomsInOrder.Insert(currentIndex, currentSegment);
                currentIndex++;
            }

            // This also restamps a branch segment with the id of the side path starting from it,
            // because the branch code below sets pathId before the loop returns here.
            currentSegment.pathId = pathId;


            Direction direction = Direction.none;
            float verticalWeight = verticalSidePathWeight;
            // The main path passes preferUp and verticalIfAllElseFails as true, so it only goes
            // up, and only when no horizontal neighbour is open. Side paths pass false for both,
            // so they only go down, with chance verticalSidePathWeight per step while oneWaysLeft
            // is above zero. Down moves therefore happen only on side paths.
            if (noNewPathEntries == false || oneWaysLeft == 0)
            {
                verticalWeight = 0;
            }

            // The || short-circuits, so a random direction is only drawn once the scripted layout
            // is empty.
            if (TryGetDirectionFromLayout(directionLayout, ref direction) || TryGetRandomDirectionToOpenRoom(currentSegment, ref direction, notInSidePath, !noNewPathEntries, verticalWeight, !noNewPathEntries))
            {
                // Add "move mouse left/ right"-string
                currentSegment.pathTurn = GetPathTurn(lastDirection, direction);
                // One entry per move out of a segment, main path first, so index i here lines up
                // with character i of the turn string built in ConnectRooms.
                roomsOrderedByPath.Add(currentSegment);

                // create new doorway between previous segment and the one we are moving to.
                Doorway doorway = new Doorway();
                // A down move starts a new path id and registers its doorway as one-way downward;
                // the post-processing below either pairs it with a horizontal one-way exit or
                // clears it.
                if (direction == Direction.down)
                {
                    // sets the doorway to be oneway (this way it will always point in one vertical way(down))
                    doorway.oneway = Direction.down;
                    // how many paths exist that has this property.
                    int prevPathId = pathId;
                    pathIdIndex++;
                    pathId = pathIdIndex;
                    // To always be a valid dictionary
                    onewayPaths.Add(pathId, doorway);
                    int value;
                    // becomes a reference to the original parent
                    if (!toChange.TryGetValue(prevPathId, out value))
                    {
                        value = prevPathId;
                    }
                    // now this path can always be changed to the right pathid
                    toChange.Add(pathId, value);
                    // no more than 2 vertical connections on the main path.
                    oneWaysLeft--;
                }

                // Set the connecting wall from the previous seg
                currentSegment.SetWallType(direction, RoomSegment.WallType.door);
                // The same Doorway object is stored on both segments, so setting oneway later
                // affects both sides of the opening.
                currentSegment.doorways.Add(direction, doorway);
                // Random.Range(0, 5) on integers returns 0 to 4, so about one in five horizontal
                // main-path doorways becomes one-way in the travel direction.
                if (noNewPathEntries == false && direction != Direction.down && direction != Direction.up && Random.Range(0, 5) == 0)
                {
                    doorway.oneway = direction;
                }

                // Overwritten each time the segment is left, so a branch segment ends up holding
                // the direction of its latest exit, which GetRoomsFromPath and
                // ConnectRoomsTwoByTwo follow.
                currentSegment.outDirection = direction;

                // Move to the next segment
                position = position + DirectionHelper.DirToPos(direction);
                currentSegment = house.GetRoom(position);

                // Set the connecting wall from the new segment
                Direction opposite = DirectionHelper.Opposite(direction);
                currentSegment.SetWallType(opposite, RoomSegment.WallType.door);
                currentSegment.doorways.Add(opposite, doorway);
                currentSegment.entranceDirection = opposite;

                if (noNewPathEntries == false )
                {
                    // Only moves on the main path remove segments from roomsNotOnPath.
                    roomsNotOnPath.Remove(currentSegment);
                }

                // if we went to a new segment
                if (notInSidePath.Contains(currentSegment))
                {
                    // Updated only on entering a new segment, so the next turn letter compares
                    // against the move that reached it.
                    lastDirection = direction;
                    currentSegment.type = (noNewPathEntries == true) ? RoomSegment.PathType.sidePath : RoomSegment.PathType.path;
                    // Every newly entered segment becomes a candidate branch point for later side
                    // paths.
                    pathStarts.Add(currentSegment);
                    // Skips the branch-switch code so the walk continues from the new segment.
                    continue;
                }
                else
                {
                    // Reached when a move lands on an already visited segment; execution then
                    // falls through to the branch-switch code below.
                    Debug.LogError("should it ever come here?!");
                    Debug.Break();
                }
            }

            // if all segments have been added.
            if (notInSidePath.Count == 0)
            {
                // finish!
                break;
            }
            // if we can't go anywhere with the current map of positions.
            else if (pathStarts.Count <= 0)
            {
                // Unvisited segments remain but every branch point has been used.
                Debug.LogError("No room can connect to the open rooms left. Unhandled!");
                Debug.Break();
                break;
            }

            // if this happens for the first time, on the main path
            if (noNewPathEntries == false)
            {
                // Runs once, the first time the main path gets stuck: that segment becomes the
                // last one and gets a door in its up wall.
                currentSegment.type = RoomSegment.PathType.last;
                currentSegment.up = RoomSegment.WallType.door;
            }

            // we are going to loop, create a new path from a random starting point and update the start position and direction for the next loops.
            noNewPathEntries = true;
            // A random branch point, removed so that each one starts at most one side path.
            currentSegment = pathStarts[Random.Range(0,pathStarts.Count)];
            pathStarts.Remove(currentSegment);
            currentIndex = allRoomsInOrder.IndexOf(currentSegment) + 1;
            // A branch segment that already carries a side-path id extends that path. A main-path
            // segment (id 0) gets a fresh id, recorded in pathStartSegments for
            // FindQuestLocations.
            if (currentSegment.pathId > 0)
            {
                pathId = currentSegment.pathId;
            }
            else
            {
                pathIdIndex++;
                pathId = pathIdIndex;
                pathStartSegments.Add(pathId, currentSegment);
            }
            position = currentSegment.position;
            lastDirection = Direction.none;
        }

        if (safetyCounter <= 0)
        {
            Debug.LogWarning("Returned because of safety?");
        }

        // Oneway paths = one directional paths. They are two dictionaries:
        // One is fixing the group of pathids to the same id.
        Dictionary<int, Doorway> onewaysLeft = new Dictionary<int, Doorway>(onewayPaths);
        // Each path created by a down move needs a horizontal one-way exit into a segment of a
        // path that is not itself waiting for one.
        if (onewayPaths.Count > 0)
        {
            // For each of the toChange oneways.
            foreach (RoomSegment segment in allRoomsInOrder)
            {
                // See if the segment's pathid exists in the oneway dictionaries,
                if (onewayPaths.ContainsKey(segment.pathId))
                {


                    // Picks a random horizontal neighbour whose path is not still waiting for an
                    // exit, or none.
                    Direction dirTo = GetSidewaysDirectionToMain(segment, onewayPaths);

                    // So we have a working dir to a room that doesn't contain a vertical oneway.
                    if (dirTo != Direction.none)
                    {
                        Doorway doorway;
                        // Reuses an existing doorway in that direction; otherwise opens a door on
                        // both segments and shares one new Doorway between them.
                        if (!segment.doorways.TryGetValue(dirTo, out doorway))
                        {
                            doorway = new Doorway();
                            segment.SetWallType(dirTo, RoomSegment.WallType.door);
                            segment.doorways.Add(dirTo, doorway);
                            RoomSegment nextSegment = house.GetRoom(segment.position + DirectionHelper.DirToPos(dirTo));
                            Direction opposite = DirectionHelper.Opposite(dirTo);
                            nextSegment.SetWallType(opposite, RoomSegment.WallType.door);
                            nextSegment.doorways.Add(opposite, doorway);
                        }
                        doorway.oneway = dirTo;
                        // Removing the id means only the first segment of that path in reveal
                        // order gets the exit, and its segments become valid targets for paths
                        // handled later.
                        onewayPaths.Remove(segment.pathId);
                    }
                }
            }
        }

        // if  onewayPaths is still non-empty (we couldnt create any single parents)
        if (onewayPaths.Count > 0)
        {
            // Paths left without an exit get their down doorway turned back into a two-way
            // doorway.
            foreach (Doorway doorway in onewayPaths.Values)
            {
                doorway.oneway = Direction.none;
            }
            Debug.Log("One or more oneway paths were not connected and has been set to not being oneway!");
        }
        // om onewaysLeft inte är tom (vi har lyckats skapa parents)!
        if (onewaysLeft.Count > 0)
        {
            // Segments on paths created by down moves take the root id from toChange, merging them
            // into the path they branched from.
            foreach (RoomSegment segment in allRoomsInOrder)
            {

                int value;
                if (toChange.TryGetValue(segment.pathId, out value))
                {
                    segment.pathId = value;
                }
            }
        }
    }

    /// <summary>
    /// Part two of generation.
    /// Creates rooms.
    /// </summary>
    private void ConnectRooms()
    {
        #region --- LOGS ---
        // One letter per entry of roomsOrderedByPath, side-path segments included, so a match
        // index in this string is also an index into that list.
        string turns = string.Empty;
        foreach (RoomSegment seg in roomsOrderedByPath)
        {
            turns += seg.pathTurn;
        }
        Debug.Log(turns);
        #endregion

        // The fixed layout rooms are built first so that they claim their segments before any
        // pattern room.
        List<RoomSegment[]> floorRooms = GetRoomsFromFloorLayout();

        // Each candidate holds the segment before the match, the matched segments and the one
        // after the last letter, so four letters give 6 segments. "R" gives an L shape of 3, "RR"
        // a U of 4, "F" a straight line of 3.
        List<RoomSegment[]> fiveSegRooms = GetRoomsFromPath("RRLL", 6, turns);
        fiveSegRooms.AddRange(GetRoomsFromPath("LLRR", 6, turns));
        fiveSegRooms.AddRange(GetRoomsFromPath("FRRF", 6, turns));
        fiveSegRooms.AddRange(GetRoomsFromPath("FLLF", 6, turns));
        fiveSegRooms.AddRange(GetRoomsFromPath("RFRR", 6, turns));
        fiveSegRooms.AddRange(GetRoomsFromPath("LFLL", 6, turns));
        fiveSegRooms.AddRange(GetRoomsFromPath("RRFR", 6, turns));
        fiveSegRooms.AddRange(GetRoomsFromPath("LLFL", 6, turns));
        List<RoomSegment[]> fourSegRooms = GetRoomsFromPath("RR", 4, turns);
        fourSegRooms.AddRange(GetRoomsFromPath("LL", 4, turns));
        List<RoomSegment[]> triSegRooms = GetRoomsFromPath("R", 3, turns);
        triSegRooms.AddRange(GetRoomsFromPath("L", 3, turns));
        List<RoomSegment[]> fourSegStraight = GetRoomsFromPath("FF", 4, turns);
        fourSegStraight.AddRange(GetRoomsFromPath("F", 3, turns));
        fourSegStraight.AddRange(GetRoomsFromPath("FFF", 5, turns));

        
        // ConnectRoomsInList skips any candidate with an already parented segment, so earlier
        // calls win overlaps. The caps allow at most 5 five-turn rooms and 8 straight rooms, while
        // the U and L shapes are all attempted.
        ConnectRoomsInList(floorRooms);
        ConnectRoomsInList(fiveSegRooms, 5);
        ConnectRoomsInList(fourSegRooms);
        ConnectRoomsInList(fourSegStraight, 8);
        ConnectRoomsInList(triSegRooms);
        // Pairs up to 20 still unparented neighbours along the path.
        ConnectRoomsTwoByTwo(20);

        // Every segment still without a room is merged into a neighbour or becomes a single room
        // here.
        AddRemainingSingleRooms();
    }

    /// <summary>
    /// Returns the rooms of the set floor layout and marks their segments as part of it.
    /// </summary>
    private List<RoomSegment[]> GetRoomsFromFloorLayout()
    {
        List<RoomSegment[]> rooms = new List<RoomSegment[]>();
        List<RoomSegment> temp = new List<RoomSegment>(); // need a list to be able to convert to an array

        temp.Clear();
        // A ten-segment floor-0 room: x 1 to 3 at z 0, x 2 from z 0 to 4, plus (1,0,1), (3,0,1)
        // and (1,0,4). These indices need roomsPerWall of at least 5 and at least two floors.
        temp.Add(house.segments[1, 0, 0]);
        temp.Add(house.segments[2, 0, 0]);
        temp.Add(house.segments[3, 0, 0]);
        temp.Add(house.segments[2, 0, 1]);
        temp.Add(house.segments[2, 0, 2]);
        temp.Add(house.segments[2, 0, 3]);
        temp.Add(house.segments[2, 0, 4]);
        temp.Add(house.segments[1, 0, 1]);
        temp.Add(house.segments[3, 0, 1]);
        temp.Add(house.segments[1, 0, 4]);
        // AddRemainingSingleRooms reads this flag and refuses to merge singles into these rooms.
        foreach (RoomSegment seg in temp) { seg.partOfSetFloorLayout = true; }
        // ToArray creates a new array, so the Clear below does not empty the room already added.
        rooms.Add(temp.ToArray());

        temp.Clear();
        // A floor-1 room spanning the whole row at z 4.
        temp.Add(house.segments[0, 1, 4]);
        temp.Add(house.segments[1, 1, 4]);
        temp.Add(house.segments[2, 1, 4]);
        temp.Add(house.segments[3, 1, 4]);
        temp.Add(house.segments[4, 1, 4]);
        foreach (RoomSegment seg in temp) { seg.partOfSetFloorLayout = true; }
        rooms.Add(temp.ToArray());

        return rooms;
    }

    /// <summary>
    /// Adds single rooms that doesn't connect to any traversable rooms, connects them to the closest logical room
    /// </summary>
    private void AddRemainingSingleRooms()
    {
        List<RoomSegment> singles = new List<RoomSegment>();

        #region --- GET SINGLE ROOMS ---
        // A foreach over a multidimensional array visits every segment on every floor.
        foreach (RoomSegment seg in house.segments)
        {
            if (seg.partOfRoom == null)
            {
                singles.Add(seg);
            }
        }
        #endregion

        // A copy to draw from at random without repeats, while singles keeps the ones still to
        // place.
        List<RoomSegment> temp = new List<RoomSegment>(singles);
        int loopControl = 5;

        // Adds 5 single rooms that hasn't been connected yet to the map.
        #region --- ADD RANDOM ONESTOP DEAD ENDS ---
        while (temp.Count > 0 && loopControl > 0)
        {
            RoomSegment seg = temp[Random.Range(0, temp.Count)];
            // Only segments with exactly one doorway become one-segment rooms here. loopControl
            // drops only on a pick, but each draw removes the segment from temp, so the loop
            // always ends.
            if (seg.doorways.Count == 1)
            {
                --loopControl;
                RoomSegment[] roomarr = new RoomSegment[] { seg };
                house.rooms.Add(new Room(roomarr));
                singles.Remove(seg);
            }
            temp.Remove(seg);
        }
        #endregion

        // Add the rest as properly as possible. Add where good/ near pathways.
        foreach (RoomSegment seg in singles)
        {
            // Merges through the entrance, falling back to the exit when the entrance is vertical.
            // When both are vertical the segment stays alone, since rooms are kept on one floor.
            Direction dir = seg.entranceDirection;
            if (dir == Direction.down || dir == Direction.up)
            {
                dir = seg.outDirection;
                if (dir == Direction.down || dir == Direction.up)
                {
                    RoomSegment[] roomarr = new RoomSegment[] { seg };
                    house.rooms.Add(new Room(roomarr));
                    continue;
                }
            }

            RoomSegment roomSeg = house.GetRoom(seg.position + DirectionHelper.DirToPos(dir));
            Room rm = roomSeg.partOfRoom;

            #region --- REDUCES THE EMPTY ROOM LEFT BEHIND ---
            // A neighbour without a room, or one in the fixed layout, cannot absorb the segment.
            if (rm == null || roomSeg.partOfSetFloorLayout == true)
            {
                RoomSegment[] roomarr = new RoomSegment[] { seg };
                house.rooms.Add(new Room(roomarr));
                continue;
            }

            bool isSidepath = (rm.pathType == RoomSegment.PathType.sidePath ||
                               rm.pathType == RoomSegment.PathType.sidePath);
                               
            // Counted before the connecting doorway is removed. A segment with 1 doorway next to a
            // side-path room with 2 doors gives 3, so bigEnoughToBeSidepath is true.
            int numberOfDoorsInStructure = seg.doorways.Count + rm.doorCount;
            bool bigEnoughToBeSidepath = (numberOfDoorsInStructure <= 3 && isSidepath == true);
            #endregion

            // Opens the wall on both sides and drops the shared doorway from each segment.
            seg.SetWallType(dir, RoomSegment.WallType.open);
            seg.doorways.Remove(dir);

            roomSeg.SetWallType(DirectionHelper.Opposite(dir), RoomSegment.WallType.open);
            roomSeg.doorways.Remove(DirectionHelper.Opposite(dir));
            // The old room is replaced by a new Room holding its segments plus this one at the
            // end.
            RoomSegment[] roomadd = new RoomSegment[rm.segments.Length+1];
            rm.segments.CopyTo(roomadd, 0);
            roomadd[roomadd.Length - 1] = seg;

            house.rooms.Remove(rm);
            house.rooms.Add(new Room(roomadd, bigEnoughToBeSidepath));

            #region --- LOGS ---
            // Logs the merged room and breaks if its segments span more than one floor.
            int value = roomadd[0].position.y;
            string position = "*single added to room:\n";
            foreach (RoomSegment seg2 in roomadd)
            {
                position += "  " + seg2.position + "\n";
            }
            Debug.Log(position);
            foreach (RoomSegment seg3 in roomadd)
            {
                if (seg3.position.y != value)
                {
                    Debug.LogWarning(seg3.position.y + "!=" + value + " position doesn't match singles " + roomadd.Length + " dir:" + seg3.entranceDirection + seg3.outDirection + dir + "\n" + position);
                    Debug.Break();
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Connects random unconnected rooms on the path into rooms of two rooms.
    /// </summary>
    private void ConnectRoomsTwoByTwo(int maxNumberOfRoomsToConnect)
    {
        int prevLength = roomsOrderedByPath.Count;
        // A copy to draw from at random; each drawn segment is removed, so the loop ends even when
        // no pair can be made.
        List<RoomSegment> rooms = new List<RoomSegment>(roomsOrderedByPath);
        int roomsConnected = 0;

        while (rooms.Count > 0 && roomsConnected < maxNumberOfRoomsToConnect)
        {
            int rand = Random.Range(0, rooms.Count);
            RoomSegment seg = rooms[rand];
            rooms.RemoveAt(rand);
            // The segment's position in the path, compared below so that the last entry, which has
            // no later neighbour on the path, is skipped.
            rand = roomsOrderedByPath.IndexOf(seg); // contains zero!
            // Checks that the room isn't already connected, and is not the last addition to the path
            if (seg.parent == null && rand < prevLength - 1)
            {
                // Pairs only along the direction the walk left the segment, so the two segments
                // are joined by a doorway of the path.
                Direction dir = seg.outDirection;
                // Checks that we can travel that direction
                if (dir != Direction.down && dir != Direction.up && dir != Direction.none)
                {
                    WorldPos pos = seg.position + DirectionHelper.DirToPos(dir);
                    RoomSegment oSeg = house.GetRoom(pos);
                    // Checks that the neighboar doesn't have a parent either.
                    if (oSeg.parent == null)
                    {
                        // A one-step horizontal neighbour is at distance 1, so this branch pairs
                        // the segments.
                        if (NumberOfSegmentsBetween(seg, oSeg) > 1)
                        {
                            Debug.LogWarning("between: " + NumberOfSegmentsBetween(seg, oSeg));
                        }
                        else
                        {

                        // seg becomes the parent of both, which ConnectAdjacentRoomsWithSameParent
                        // uses to open the wall between them.
                        seg.parent = seg;
                        oSeg.parent = seg;

                        // check surroundings
                        ConnectAdjacentRoomsWithSameParent(seg);

                        RoomSegment[] tempArr = new RoomSegment[] { seg, oSeg };
                        house.rooms.Add(new Room(tempArr));
                        // Only successful pairs count towards the limit.
                        roomsConnected++;

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Manhattan distance between two grid positions: (1,0,2) and (3,0,1) give 2 + 0 + 1 = 3.
    /// </summary>
    public static int NumberOfSegmentsBetween(RoomSegment segA, RoomSegment segB)
    {
        int dX = Mathf.Abs(segA.position.x - segB.position.x);
        int dY = Mathf.Abs(segA.position.y - segB.position.y);
        int dZ = Mathf.Abs(segA.position.z - segB.position.z);
        return (dX + dY + dZ);
    }

    /// <summary>
    /// Method to only connect a certain amount of rooms
    /// </summary>
    private void ConnectRoomsInList(List<RoomSegment[]> roomList, int maxNumberOfRoomsToConnect = 0)
    {
        // 0 or a negative value means every candidate in the list is tried.
        if (maxNumberOfRoomsToConnect <= 0)
        {
            maxNumberOfRoomsToConnect = roomList.Count;
        }
        // Each iteration removes one random candidate from the caller's list; skipped candidates
        // still use up an iteration, so fewer rooms than the limit may be made.
        int roomAmount = Mathf.Min(roomList.Count, maxNumberOfRoomsToConnect);
        for (int i = 0; i < roomAmount; i++)
        {
            int rand = Random.Range(0, roomList.Count);
            RoomSegment[] room = roomList[rand];
            roomList.RemoveAt(rand);

            // A room is built only when none of its segments is claimed yet.
            bool roomAlreadyhasParent = false;
            foreach (RoomSegment seg in room)
            {
                if (seg.parent != null)
                {
                    roomAlreadyhasParent = true;
                    break;
                }
            }
            if (roomAlreadyhasParent == true)
                continue;

            // The first segment becomes the parent of the whole group.
            RoomSegment currentParent = null;
            foreach (RoomSegment seg in room)
            {
                // first element becomes the parent.
                if (currentParent == null)
                {
                    currentParent = seg;
                }
                // if dir == up or down then this wont work
                seg.parent = currentParent;

                // As each segment joins, walls open towards horizontal neighbours already in the
                // group: once (2,0,0) is parented, joining (2,0,1) opens its south wall and the
                // matching north wall.
                ConnectAdjacentRoomsWithSameParent(seg);
            }
            house.rooms.Add(new Room(room));

            #region --- LOGS ---
            // Logs and breaks when a room's segments span more than one floor.
            int value = room[0].position.y;
            foreach (RoomSegment seg in room)
            {
                if (seg.position.y != value)
                {
                    Debug.LogWarning("position doesn't match connecting");
                    Debug.Break();
                }
            }
            #endregion
        }
    }


    /// <summary>
    /// Opens the wall and removes the doorway between seg and each horizontal neighbour that has
    /// the same parent, on both sides. The bounds checks keep GetRoom inside the grid, and vertical
    /// neighbours are never checked. Both callers set seg.parent first, so two unrelated unparented
    /// segments are never joined.
    /// </summary>
    private void ConnectAdjacentRoomsWithSameParent(RoomSegment seg)
    {
        WorldPos segPos = seg.position;

        System.Action<Direction> ConnectAdjacentParentRooms = (dir) =>
        {
            RoomSegment otherSegment = house.GetRoom(segPos + DirectionHelper.DirToPos(dir));
            if (seg.parent == otherSegment.parent)
            {
                seg.SetWallType(dir, RoomSegment.WallType.open);
                seg.doorways.Remove(dir);

                Direction oppositeDir = DirectionHelper.Opposite(dir);
                otherSegment.SetWallType(oppositeDir, RoomSegment.WallType.open);
                otherSegment.doorways.Remove(oppositeDir);

            }
        };

        if (segPos.z < HouseCreator.roomsPerWall - 1)
        {
            ConnectAdjacentParentRooms(Direction.north);
        }
        if (segPos.z > 0)
        {
            ConnectAdjacentParentRooms(Direction.south);
        }
        if (segPos.x < HouseCreator.roomsPerWall - 1)
        {
            ConnectAdjacentParentRooms(Direction.east);
        }
        if (segPos.x > 0)
        {
            ConnectAdjacentParentRooms(Direction.west);
        }
    }

    /// <summary>
    /// Takes rooms from the roomsOrderedByPath by room path direction.
    /// </summary>
    /// <param name="segmentCount">How many segments per list</param>
    private List<RoomSegment[]> GetRoomsFromPath(string roomPath, int segmentCount, string path)
    {
        List<RoomSegment[]> rooms = new List<RoomSegment[]>();

        int startIndex = 0;
        int pathLength = path.Length;
        // After each match the search restarts one character later, so overlapping matches count:
        // "RR" in "xRRR" matches at 1 and 2.
        for (; startIndex >=0; startIndex++)
        {
            startIndex = path.IndexOf(roomPath, startIndex);
            if (startIndex < 0)
            {
                break;
            }
            // A match at index 0 is skipped because the first slot takes the segment before the
            // match.
            if (startIndex > 0)
            {
                RoomSegment[] roomArr = new RoomSegment[segmentCount];
                // The segment making the first turn of the match, found through the index
                // alignment between turns and roomsOrderedByPath.
                RoomSegment seg = roomsOrderedByPath[startIndex];

                Direction dir = seg.entranceDirection;
                // The segment the matched one was entered from.
                roomArr[0] = house.GetRoom(seg.position + DirectionHelper.DirToPos(dir));

                // Follows outDirection from the matched segment to fill the remaining slots.
                for (int i = 1; i < segmentCount; i++)
                {
                    // Exceptions from GetRoom are logged and the loop continues with the next
                    // slot.
                    try
                    {
                        roomArr[i] = seg;
                        WorldPos nextPos = seg.position + DirectionHelper.DirToPos(seg.outDirection);
                        seg = house.GetRoom(nextPos);
                    }
                    catch
                    {
                        Debug.LogError("Caught Array out of range exception! (probably)" +
                        "\nfirst Index:" + (startIndex - 1) + 
                        " i:" + i +
                        " currentIndex:" + startIndex + 
                        " segmentCount:" + segmentCount + 
                        " roomPath:" + roomPath + 
                        " pathLength:" + pathLength + 
                        " room:" + roomArr +
                        " roomsOrderedOnPath:" + roomsOrderedByPath);
                    }
                }

                rooms.Add(roomArr);
            }
        }
        return rooms;
    }


    /// <summary>
    /// Turns two moves into a letter: U or D for any vertical exit, F for the same direction, R for
    /// a clockwise turn such as north then east, L for counter-clockwise such as north then west,
    /// and x otherwise, such as when the first move of a path has no previous direction or the walk
    /// reverses.
    /// </summary>
    private string GetPathTurn(Direction inDir, Direction outDir)
    {
        if (outDir == Direction.up)
        { return "U"; }
        if (outDir == Direction.down)
        { return "D"; }
        if (inDir == outDir)
        { return "F"; }
        if (inDir == Direction.north && outDir == Direction.east
            || inDir == Direction.east && outDir == Direction.south
            || inDir == Direction.south && outDir == Direction.west
            || inDir == Direction.west && outDir == Direction.north)
        { return "R"; }
        if (inDir == Direction.north && outDir == Direction.west
            || inDir == Direction.east && outDir == Direction.north
            || inDir == Direction.south && outDir == Direction.east
            || inDir == Direction.west && outDir == Direction.south)
        { return "L"; }
        return "x";
    }
    /// <summary>
    /// Collects horizontal in-bounds neighbours whose pathId is not a key of onewayPathIds and
    /// returns one at random, or none when no neighbour qualifies.
    /// </summary>
    private Direction GetSidewaysDirectionToMain(RoomSegment room, Dictionary<int, Doorway> onewayPathIds)
    {
        WorldPos pos = room.position;
        List<Direction> availableDirs = new List<Direction>();
        if (pos.x - 1 >= 0 && !onewayPathIds.ContainsKey(house.GetRoom(pos + WorldPos.west).pathId))
        {
            availableDirs.Add(Direction.west);
        }
        if (pos.x + 1 < HouseCreator.roomsPerWall && !onewayPathIds.ContainsKey(house.GetRoom(pos + WorldPos.east).pathId))
        {
            availableDirs.Add(Direction.east);
        }
        if (pos.z + 1 < HouseCreator.roomsPerWall && !onewayPathIds.ContainsKey(house.GetRoom(pos + WorldPos.north).pathId))
        {
            availableDirs.Add(Direction.north);
        }
        if (pos.z - 1 >= 0 && !onewayPathIds.ContainsKey(house.GetRoom(pos + WorldPos.south).pathId))
        {
            availableDirs.Add(Direction.south);
        }

        if (availableDirs.Count > 0)
        {
            return availableDirs[Random.Range(0, availableDirs.Count)];
        }

        return Direction.none;
    }
    /// <summary>
    /// Tries to get a random direction within to given 
    /// </summary>
    /// <returns>If there are any open rooms</returns>
    private bool TryGetRandomDirectionToOpenRoom(RoomSegment room, ref Direction direction, List<RoomSegment> openRooms, bool preferUp = false, float verticalWeight = 0f, bool verticalIfAllElseFails = true)
    {
        WorldPos pos = room.position;
        List<Direction> availableDirs = new List<Direction>();
        // Horizontal neighbours qualify only inside the grid and while still in openRooms.
        if (pos.x - 1 >= 0 && openRooms.Contains(house.GetRoom(pos + WorldPos.west)))
        {
            availableDirs.Add(Direction.west);
        }
        if (pos.x + 1 < HouseCreator.roomsPerWall && openRooms.Contains(house.GetRoom(pos + WorldPos.east)))
        {
            availableDirs.Add(Direction.east);
        }
        if (pos.z + 1 < HouseCreator.roomsPerWall && openRooms.Contains(house.GetRoom(pos + WorldPos.north)))
        {
            availableDirs.Add(Direction.north);
        }
        if (pos.z - 1 >= 0 && openRooms.Contains(house.GetRoom(pos + WorldPos.south)))
        {
            availableDirs.Add(Direction.south);
        }
        // Vertical moves are tried when no horizontal move exists and the caller allows this, or
        // when Random.value falls below verticalWeight.
        if ((verticalIfAllElseFails == true && availableDirs.Count == 0) || Random.value < verticalWeight)
        {
            // preferUp selects exactly one vertical direction, up when true and down when false; a
            // vertical option joins any horizontal ones with equal chance.
            if (preferUp == true && pos.y + 1 < house.floorCount && openRooms.Contains(house.GetRoom(pos + WorldPos.up)))
            {
                availableDirs.Add(Direction.up);
            }
            if (preferUp == false && pos.y - 1 >= 0 && openRooms.Contains(house.GetRoom(pos + WorldPos.down)))
            {
                availableDirs.Add(Direction.down);
            }
        }

        // Returning false leaves direction unchanged.
        if (availableDirs.Count == 0)
        {
            return false;
        }

        direction = availableDirs[Random.Range(0, availableDirs.Count)];
        return true;
    }
    /// <summary>
    /// Pops the first direction off the list, so each scripted move is used once across calls;
    /// returns false with none once the list is null or empty.
    /// </summary>
    private bool TryGetDirectionFromLayout(List<Direction> layout, ref Direction direction)
    {
        if (layout == null || layout.Count <= 0)
        {
            direction = Direction.none;
            return false;
        }

        direction = layout[0];
        layout.RemoveAt(0);
        return true;
    }

    /// <summary>
    /// Seeks and decides what rooms should be quest locations.
    /// </summary>
    private void FindQuestLocations()
    {
        // Dead-end rooms, used to find those at the end of side paths that branch from the main
        // path.
        List<Room> deadends = new List<Room>();
        foreach (Room room in house.rooms)
        {
            if (room.type == Room.RoomType.deadend)
            {
                deadends.Add(room);
            }
        }
        int questDeadEndCount = 0;

        List<Room> questLocations = new List<Room>();
        // Main-path entries come first in roomsOrderedByPath, so stopping at the first side-path
        // segment limits the scan to the main path.
        foreach (RoomSegment seg in roomsOrderedByPath)
        {
            if (seg.type == RoomSegment.PathType.sidePath)
            {
                break;
            }

            // add funnel rooms automatically
            Room room = seg.partOfRoom;
            // Funnel rooms on the main path are added once each, in path order.
            if (room.type == Room.RoomType.funnel)
            {
                if (!questLocations.Contains(room))
                {
                    questLocations.Add(room);
                }
                continue;
            }

            // A main-path segment that starts a side path adds the dead ends whose path id matches
            // that side path.
            foreach (KeyValuePair<int, RoomSegment> startSeg in pathStartSegments)
            {
                if (seg == startSeg.Value)
                {
                    foreach (Room dead in deadends)
                    {
                        if (dead.GetPathId() == startSeg.Key)
                        {
                            if (!questLocations.Contains(dead))
                            {
                                questLocations.Add(dead);
                                questDeadEndCount++;
                            }
                        }
                    }
                }
            }
        }

        Debug.Log("questlocations: " + questLocations.Count + "  deadends: " + deadends.Count + "  quest deadends: " + questDeadEndCount);
        // Quest rooms follow main-path order, with dead ends listed at the point their branch
        // leaves the path.
        house.questLocationsOrdered = questLocations;
    }

    /// <summary>
    /// Lists each room once, in the order its first segment was revealed in allRoomsInOrder; the
    /// prevRoom check skips the list search for consecutive segments of the same room.
    /// </summary>
    private void OrderRooms()
    {
        List<Room> orderedRooms = new List<Room>();

        Room prevRoom = null;
        foreach (RoomSegment seg in allRoomsInOrder)
        {
            if (seg.partOfRoom != prevRoom && !orderedRooms.Contains(seg.partOfRoom))
            {
                prevRoom = seg.partOfRoom;
                orderedRooms.Add(prevRoom);
            }
        }

        house.roomsOrdered = orderedRooms;
    }
}
