/*
 * Builds a procedurally generated house. CreateHouse asks HouseRoomGenerator for the abstract
 * layout, gives each room a style, then CreatePhysicalHouse turns that layout into scene objects.
 * The physical pass runs in a fixed order over the shared houseData and furnitureCreator fields:
 * fuse boxes with electrically locked exit doors, skirting, furniture, kill rooms and lamps, doors
 * and windows, treasure presents, warp holes, random props, and finally a house-adder object above
 * the roof. Positions are integer WorldPos cells, one room segment spans roomSize cells per side,
 * and cell positions become world positions by multiplying by 0.45.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseCreator : SingletonMonoBehaviour<HouseCreator>
{
    /// <summary>
    /// Height in cells of each floor above the ground floor; CreateHouse gives the ground floor 13
    /// instead.
    /// </summary>
    private const int defaultFloorHeight = 10;

    /// <summary>
    /// Segments along each horizontal side of a floor; the nested placement loops below walk
    /// roomsPerWall by roomsPerWall segments and index houseData.segments with these bounds.
    /// </summary>
    public static int roomsPerWall = 5;
    /// <summary>
    /// Side length of one room segment in grid cells; integer halves such as roomSize / 2 give 6
    /// for the value 13.
    /// </summary>
    public static int roomSize = 13;

    /// <summary>
    /// Layout of the house being built; set by CreateHouse and read by every later step, so
    /// building another house replaces it.
    /// </summary>
    private HouseData houseData;

    /// <summary>
    /// Pool from which rooms above the ground floor draw a random style in SetRoomTypes; it must
    /// not be empty.
    /// </summary>
    public RoomStyle[] roomStyles;
    /// <summary>
    /// Applied to each room that receives a fuse box, overriding the style SetRoomTypes gave it.
    /// </summary>
    public RoomStyle fuseRoomStyle;
    /// <summary>
    /// Default style; rooms on the ground floor keep it.
    /// </summary>
    public RoomStyle foyerRoomStyle;
    /// <summary>
    /// Given to the first unstyled room found on floor 1.
    /// </summary>
    public RoomStyle foyerHallwayRoomStyle;

    /// <summary>
    /// Created per house in CreatePhysicalHouse and used by the fuse box, wall, furniture and
    /// treasure steps, so all of them work against one instance.
    /// </summary>
    FurnitureCreator furnitureCreator;

    public FurnitureList furnitureList;

    /// <summary>
    /// Loaded in CreatePhysicalHouse before the skirting pass, because CreateSkirting instantiates
    /// this field.
    /// </summary>
    Cullable skirtingPrefab;

    public static Dictionary<Vector3, Vector3> gizmoCubes = new Dictionary<Vector3, Vector3>();

    void Start()
    {
    }

    public HouseData CreateHouse(WorldPos position)
    {
        // One height per floor, ground floor first: 13 cells for the ground floor and 10 for each
        // of the three floors above, four entries in all.
        int[] floorHeights = new int[] { 13, defaultFloorHeight, defaultFloorHeight, defaultFloorHeight };

        // make the abstract house layout and data. Then build the physical objects for it

        houseData = new HouseRoomGenerator().GenerateHouse(floorHeights, position);

        // Styles must exist before the physical pass, which reads each room's style and tile set
        // for skirting, windows and props.
        SetRoomTypes();

        // Runs after layout and styling so houseData is complete when objects are placed.
        CreatePhysicalHouse();

        return houseData;
    }

    private void SetRoomTypes()
    {
        // Segments with and without a parent room are counted only for the log line at the end.
        int unusedSegmentCount = 0;
        int usedSegmentCount = 0;

        // count 'em

        foreach (RoomSegment seg in houseData.segments)
        {
            if (seg.parent == null)
            {
                unusedSegmentCount++;
                continue;
            }

            usedSegmentCount++;
        }

        // Set once the hallway style has been handed out, so only the first unstyled floor-1 room
        // in houseData.rooms order receives it.
        bool foundFuse = false;
        foreach (Room room in houseData.rooms)
        {
            // Rooms that already have a style keep it.
            if (room.GetRoomStyle() != null) continue;
            // Ground-floor rooms match neither branch below and keep this foyer style.
            RoomStyle s = foyerRoomStyle;

            if (room.GetFloor() == 1 && !foundFuse)
            {
                foundFuse = true;
                s = foyerHallwayRoomStyle;
            }
            else if (room.GetFloor() > 0)
            {
                // Other rooms above the ground floor get a uniform random pick; integer
                // Random.Range excludes its upper bound, so every index of roomStyles can come up
                // and none is out of range.
                s = roomStyles[Random.Range(0, roomStyles.Length)];
            }

            room.SetRoomStyle(s);
        }

        Debug.Log("Room count: " + houseData.rooms.Count + "    Parented segments: " + usedSegmentCount + "    Singles: " + unusedSegmentCount);
    }

    private House CreateHouseObject()
    {
        // The holder GameObject carries the House component that links the scene back to
        // houseData.
        GameObject holder = new GameObject("House " + houseData.worldPos.ToString());
        House house = holder.AddComponent<House>();
        house.data = this.houseData;

        // The house's grid origin scaled by 0.45, the same cell-to-world factor the placements
        // below use.
        house.transform.position = this.houseData.worldPos.ToVector3() * 0.45f;
        // Registered with HouseManager as soon as it exists, before any content is created.
        SingletonMonoBehaviour<HouseManager>.instance.AddHouse(house);

        return house;
    }


    private void CreatePhysicalHouse()
    {
        // Doors, windows and the house adder are later parented under this object.
        House house = CreateHouseObject();

        furnitureCreator = new FurnitureCreator(roomSize, house);

        int floorCount = houseData.floorCount;

        // A copy, so removals in the fuse loop leave houseData.questLocationsOrdered untouched.
        List<Room> questRooms = new List<Room>(houseData.questLocationsOrdered);

        // helper 'caches'

        List<Room> deadEnds = new List<Room>();
        // Quest rooms split by type; deadEnds later seeds the treasure rooms, minus any taken as
        // fuse rooms.
        List<Room> funnels = new List<Room>();

        foreach (Room room in questRooms)
        {
            switch (room.type)
            {
                case Room.RoomType.deadend: deadEnds.Add(room); break;
                case Room.RoomType.funnel: funnels.Add(room); break;
            }
        }

        // Rooms chosen for a fuse box, at most one per floor because each iteration discards the
        // whole floor's quest rooms.
        List<Room> fuseBoxRooms = new List<Room>();

        // Each iteration handles one floor and removes at least the fuse room, so the loop ends
        // when no quest rooms remain or none left has a single segment.
        List<Room> leftoverQuestRooms = new List<Room>(questRooms);

        while (leftoverQuestRooms.Count > 0)
        {
            Room fuseRoom = null;

            List<Room> singleRooms = new List<Room>();
            List<Room> singleDeadEnds = new List<Room>();

            foreach (Room room in leftoverQuestRooms)
            {
                // Fuse boxes go only into single-segment rooms.
                if (room.segments.Length == 1)
                {
                    singleRooms.Add(room);
                    if (room.type == Room.RoomType.deadend)
                    {
                        singleDeadEnds.Add(room);
                    }
                }
            }

            // Once no remaining quest room has a single segment, the floors still left get no fuse
            // box.
            if (singleRooms.Count <= 0)
            {
                Debug.Log("no single rooms");
                break;
            }

            // A single-segment dead end is preferred; it is removed from deadEnds so it cannot
            // also become a treasure room.
            if (singleDeadEnds.Count > 0)
            {
                fuseRoom = singleDeadEnds[Random.Range(0, singleDeadEnds.Count)];

                deadEnds.Remove(fuseRoom);
            }
            else
            {
                // Otherwise any single-segment room is used.
                fuseRoom = singleRooms[Random.Range(0, singleRooms.Count)];
            }

            int roomFloor = fuseRoom.GetFloor();

            // All remaining quest rooms on the fuse room's floor, kept in questLocationsOrdered
            // order.
            List<Room> floorRoomList = new List<Room>();
            List<Room> floorDeadEnds = new List<Room>();
            List<Room> floorFunnels = new List<Room>();

            foreach (Room room in leftoverQuestRooms)
            {
                if (room.GetFloor() == roomFloor)
                {
                    floorRoomList.Add(room);

                    if (room.type == Room.RoomType.deadend)
                    {
                        floorDeadEnds.Add(room);
                    }
                    else if (room.type == Room.RoomType.funnel)
                    {
                        floorFunnels.Add(room);
                    }
                }
            }

            // Room whose horizontal doorway becomes the electrically locked exit; three choices
            // are tried in turn and it may stay null.
            Room otherDoorRoom = null;

            // use a funnel or different scare room
            List<Room> funnelsInFloor = new List<Room>();

            // First choice: a funnel that comes after the fuse room in quest order on this floor.
            int fuseIndex = floorRoomList.IndexOf(fuseRoom);
            for (int r = fuseIndex + 1; r < floorRoomList.Count; r++)
            {
                Room room = floorRoomList[r];

                if (room.type != Room.RoomType.funnel) continue;

                // found a funnel
                funnelsInFloor.Add(room);
            }

            if (funnelsInFloor.Count > 0)
            {
                otherDoorRoom = funnelsInFloor[Random.Range(0, funnelsInFloor.Count)];
            }
            else
            {
                // Second choice: a dead end on this floor with a path id different from the fuse
                // room's and a horizontal doorway.
                int fusePathId = fuseRoom.GetPathId();

                List<Room> badRoomsWithDoors = new List<Room>();

                foreach (Room room in floorDeadEnds)
                {
                    if (room.GetPathId() != fusePathId && room.GetHorizontalDoorway() != null)
                    {
                        badRoomsWithDoors.Add(room);
                    }
                }

                if (badRoomsWithDoors.Count > 0)
                {
                    otherDoorRoom = badRoomsWithDoors[Random.Range(0, badRoomsWithDoors.Count)];
                }
                else
                {
                    // second stage of exit door panic handling
                    // find any later room in this floor with a door

                    List<Room> roomsWithDoors = new List<Room>();

                    // Last choice searches roomsOrdered rather than the quest rooms, so any later
                    // room on this floor with a horizontal doorway qualifies; if the fuse room is
                    // not in that list, IndexOf gives -1 and the search starts at the first room.
                    int roomOrderedIndex = houseData.roomsOrdered.IndexOf(fuseRoom);
                    for (int f = roomOrderedIndex + 1; f < houseData.roomsOrdered.Count; f++)
                    {
                        Room laterRoom = houseData.roomsOrdered[f];
                        if (laterRoom.GetFloor() != roomFloor || laterRoom.GetHorizontalDoorway() == null) continue;

                        roomsWithDoors.Add(laterRoom);
                    }

                    if (roomsWithDoors.Count > 0)
                    {
                        otherDoorRoom = roomsWithDoors[Random.Range(0, roomsWithDoors.Count)];
                    }
                }
            }

            // assign exit room

            if (otherDoorRoom != null)
            {
                // Marking the doorway here makes the door pass below build the electric lock
                // prefab for it.
                otherDoorRoom.GetHorizontalDoorway().type = Doorway.DoorType.ElectricLocked;
                leftoverQuestRooms.Remove(otherDoorRoom);
            }

            fuseBoxRooms.Add(fuseRoom);

            // Dropping the whole floor makes the next iteration pick a fuse room on another floor.
            foreach (Room room in floorRoomList)
            {
                leftoverQuestRooms.Remove(room);
            }
        }

        foreach (Room fuseBoxRoom in fuseBoxRooms)
        {

            /* ORIENTATION */
            RoomSegment seg = fuseBoxRoom.GetSegmentFurthestFromDoor();
            // Random start wall, south turned clockwise 0 to 3 times; orientationRotation counts
            // the turns and later becomes the box's yaw in 90-degree steps.
            int orientationRotation = Random.Range(0, 4);

            Direction chosenWallDir = Direction.south;

            for (int o = 0; o < orientationRotation; o++) chosenWallDir = DirectionHelper.CW(chosenWallDir);

            // Segment grid coordinates to absolute cells: x and z scaled by roomSize, y replaced
            // by the floor's base height, then offset by the house origin.
            WorldPos pos = new WorldPos(seg.position);
            pos.x *= roomSize;
            pos.y = houseData.GetFloorPosition(pos.y);
            pos.z *= roomSize;
            pos += houseData.worldPos;

            // Steps clockwise until a wall that is not open is found, keeping orientationRotation
            // in step with chosenWallDir; the starting wall is checked last, and if all four are
            // open the fourth step ends on it.
            for (int i = 0; i < 4; i++)
            {
                orientationRotation = (orientationRotation + 1) % 4;
                chosenWallDir = DirectionHelper.CW(chosenWallDir);

                if (seg.GetWallType(chosenWallDir) == RoomSegment.WallType.open) continue;

                break;
            }

            /* ROOM POSITION */

            int orientationOffset = 4;

            // Offset inside the segment: with roomSize 13 this is the centre (6, 4, 6), moved 6
            // cells toward the chosen wall and 5 cells along it on the clockwise side.
            WorldPos orientationPos = DirectionHelper.DirToPos(DirectionHelper.CW(chosenWallDir));

            orientationPos *= 5;
            orientationPos += new WorldPos(roomSize / 2, orientationOffset, roomSize / 2);
            orientationPos += (DirectionHelper.DirToPos(chosenWallDir) * (roomSize / 2));

            pos += orientationPos;

            Vector3 fuseRoomPosition = pos.ToVector3();
            // Half-cell shift before scaling to world units.
            fuseRoomPosition += new Vector3(0.5f, -0.5f, 0.5f);
            fuseRoomPosition *= 0.45f;

            // create fusebox

            Fusebox fuseboxPrefab = Resources.Load<Fusebox>("Fusebox");
            Fusebox fusebox = Object.Instantiate<Fusebox>(fuseboxPrefab);
            fusebox.transform.position = fuseRoomPosition;
            fusebox.parentRoomSegment = seg;
            fusebox.transform.rotation = Quaternion.Euler(0, orientationRotation * 90, 0);

            // Back down to one cell above the floor base, where furniture space is claimed for the
            // box.
            pos.y -= (orientationOffset - 1);

            // The claimed space's origin is stepped one cell away from the wall, or two cells for
            // north and east walls, before FillFurnitureSpace with sizes 3, 3, 6; this runs before
            // the furniture pass below.
            WorldPos fuseToOrigin = DirectionHelper.DirToPos(DirectionHelper.Opposite(chosenWallDir));
            if (chosenWallDir == Direction.north || chosenWallDir == Direction.east)
            {
                fuseToOrigin *= 2;
            }

            furnitureCreator.FillFurnitureSpace(pos + fuseToOrigin, 3, 3, 6);

            // Registers the box as the segment's quest item and switches the whole room to
            // fuseRoomStyle, which the later prop step reads.
            seg.questItems.Add(fusebox);

            seg.partOfRoom.SetRoomStyle(fuseRoomStyle);

            Debug.Log("fusebox created at: " + seg.position + " wall: " + chosenWallDir);
        }

        // walls
        HouseWallCreator wallCreator = new HouseWallCreator(house, furnitureCreator);

        // Must be loaded before the skirting loop because CreateSkirting instantiates this field.
        skirtingPrefab = Resources.Load<Cullable>("Skirting");

        // standalone skirting
        for (int floor = 0; floor < floorCount; floor++)
        {
            // Visits every segment of every floor; houseData.segments is indexed [x, floor, z] and
            // each visited segment needs a partOfRoom.
            for (int xPos = 0; xPos < roomsPerWall; xPos++)
            {
                for (int zPos = 0; zPos < roomsPerWall; zPos++)
                {
                    // Cell origin of the segment: its grid corner at the floor's base height.
                    WorldPos origin = houseData.worldPos + new WorldPos(xPos * roomSize, houseData.GetFloorPosition(floor), zPos * roomSize);

                    RoomSegment seg = houseData.segments[xPos, floor, zPos];

                    if (seg.partOfRoom.GetRoomTileSet().hasSkirting)
                    {
                        CreateSkirting(origin, seg);
                    }
                }
            }
        }

        // furniture
        for (int floor = 0; floor < floorCount; floor++)
        {
            for (int xPos = 0; xPos < roomsPerWall; xPos++)
            {
                for (int zPos = 0; zPos < roomsPerWall; zPos++)
                {
                    WorldPos origin = houseData.worldPos + new WorldPos(xPos * roomSize, houseData.GetFloorPosition(floor), zPos * roomSize);

                    RoomSegment seg = houseData.segments[xPos, floor, zPos];

                    // Furniture starts one cell above the floor's base row.
                    origin.y++;
                    furnitureCreator.CreateFurnitureInRoom(origin, seg);
                }
            }
        }

        // light sources
        int[] floorKillerCount = new int[houseData.floorCount];

        foreach (Room room in house.data.rooms)
        {
            // Rooms above the ground floor may become kill rooms, up to two per floor, and the
            // argument is true only on floors 1 and 2; the counter rises only when TryMakeKillRoom
            // succeeds.
            int floor = room.GetFloor();

            // try to create kill room
            if (floor > 0 && floorKillerCount[floor] < 2 && room.TryMakeKillRoom(floor < 3))
            {
                floorKillerCount[floor]++;
            }

            // At most one lamp per room, in a randomly chosen segment; if that segment has a door
            // in its ceiling the room gets no lamp at all.
            RoomSegment seg = room.segments[Random.Range(0, room.segments.Length)];

            // don't make lights in segments on top of doors
            if (seg.up == RoomSegment.WallType.door) continue;

            WorldPos pos = new WorldPos(seg.position);

            int roomFloor = pos.y;

            pos.x *= HouseCreator.roomSize;
            pos.y = houseData.GetFloorPosition(roomFloor);
            pos.z *= HouseCreator.roomSize;
            pos += houseData.worldPos;

            pos.x += roomSize / 2;
            pos.z += roomSize / 2;

            // The lamp hangs at the segment centre one cell below the ceiling: on the ground floor
            // with height 13 that is 12 cells above the floor base, then half a cell more before
            // scaling.
            pos.y += houseData.floorHeights[roomFloor] - 1;

            Vector3 lightPosition = pos.ToVector3() + (Vector3.up * 0.5f);
            lightPosition *= 0.45f;

            LightSource lightSourcePrefab = Resources.Load<LightSource>("SimpleBallLamp");
            LightSource lightSource = Object.Instantiate<LightSource>(lightSourcePrefab);
            lightSource.transform.position = lightPosition;

            // Registered on the segment both as a light source and as a cullable.
            seg.lightSources.Add(lightSource);
            seg.cullables.Add(lightSource.GetComponent<Cullable>());
        }


        // doors

        foreach (RoomSegment seg in houseData.segments)
        {
            foreach (KeyValuePair<Direction, Doorway> pair in seg.doorways)
            {
                Doorway doorway = pair.Value;

                // Doorways without a type are skipped, and one that already has a door is not
                // built again, so each doorway gets at most one door even if several segments list
                // it.
                if (doorway.type == Doorway.DoorType.None || (doorway.door != null)) continue;

                string resourcePath = "Doors/";
                bool locked = false;

                // Only the Default and ElectricLocked types add a prefab name; the locked flag
                // follows the electric type set in the fuse pass.
                if (doorway.type == Doorway.DoorType.Default)
                {
                    resourcePath += "Door";
                }

                if (doorway.type == Doorway.DoorType.ElectricLocked)
                {
                    resourcePath += "ElectricLockDoor";
                    locked = true;
                    Debug.Log("created electric lock door at " + seg.position);
                }

                // North and south doors lie along x, the rest are turned 90 degrees about y; the
                // offset moves the door half a cell along its own axis and half a cell up.
                bool xAligned = pair.Key == Direction.north || pair.Key == Direction.south;
                Vector3 doorOffset = xAligned ? new Vector3(0.5f, 0.5f, 0) : new Vector3(0, 0.5f, 0.5f);

                var doorPosition = (doorway.position.ToVector3() + doorOffset) * 0.45f;
                var doorPrefab = Resources.Load<Door>(resourcePath);
                var doorRotation = xAligned ? Quaternion.identity : Quaternion.Euler(0, 90, 0);
                var door = Object.Instantiate(doorPrefab, doorPosition, doorRotation);

                door.transform.parent = house.transform;

                door.parentSegment = seg;
                door.direction = pair.Key;
                door.locked = locked;

                // Linking the door marks the doorway as built for the skip check above.
                doorway.door = door;

                Cullable cull = door.GetComponent<Cullable>();
                seg.cullables.Add(cull);

                // The door's Cullable goes to this segment and to whatever GetRoom returns for the
                // neighbouring cell in the door's direction, so both sides hold it.
                house.data.GetRoom(seg.position + DirectionHelper.DirToPos(pair.Key)).cullables.Add(cull);
            }

            foreach (KeyValuePair<Direction, WorldPos> window in seg.windows)
            {
                var windowPrefab = Resources.Load<Window>("Windows/Window");
                var newWindow = Object.Instantiate(windowPrefab);

                Vector3 windowPos = window.Value.ToVector3();
                // The window moves half a cell down and half a cell back along its wall's axis,
                // faces opposite to its wall direction, and takes the room's skirting colour.
                windowPos.y -= 0.5f;

                if (window.Key == Direction.north || window.Key == Direction.south)
                {
                    windowPos.x -= 0.5f;
                }
                else
                {
                    windowPos.z -= 0.5f;
                }

                windowPos *= 0.45f;

                newWindow.transform.position = windowPos;
                newWindow.transform.forward = DirectionHelper.DirToPos(DirectionHelper.Opposite(window.Key)).ToVector3();
                newWindow.transform.parent = house.transform;

                newWindow.ChangeColor(seg.partOfRoom.GetRoomTileSet().skirtingColor);
            }
        }

        // warps
        WarpHole[] warpsPerFloor = new WarpHole[floorCount];

        // pick rooms for warps

        var maxWarpCount = 4;
        
        // Contents are handed out in order: one or two weapons (integer Random.Range excludes its
        // upper bound), then zero or one med kit, then one treasure, so at most four rooms get
        // contents.
        int weaponCount = Random.Range(1,3);
        int medKitCount = Random.Range(0,2);
        int treasureCount = 1;

        // Starts from the dead ends not used as fuse rooms; if fewer than maxWarpCount, random
        // single-segment rooms not already listed, not fuse rooms and with a prop position are
        // added until there are four or none remain.
        List<Room> treasureRooms = new List<Room>(deadEnds);

        if (treasureRooms.Count < maxWarpCount)
        {
            List<Room> leftovers = new List<Room>();

            foreach (Room room in house.data.rooms)
            {
                if (room.segments.Length != 1) continue;

                if (treasureRooms.Contains(room)) continue;

                if (fuseBoxRooms.Contains(room)) continue;

                if (room.segments[0].availablePropPositions.Count <= 0) continue;

                leftovers.Add(room);
            }

            while (treasureRooms.Count < maxWarpCount && leftovers.Count > 0)
            {
                Room leftoverRoom = leftovers[Random.Range(0, leftovers.Count)];
                treasureRooms.Add(leftoverRoom);
                leftovers.Remove(leftoverRoom);
            }
        }

        Debug.Log ("treasure rooms: " + treasureRooms.Count);

        foreach (Room room in treasureRooms)
        {
            // Contents go into the segment of the room furthest from its door.
            RoomSegment segment = room.GetSegmentFurthestFromDoor();

            Transform finalPropAnchor = null;

            string contentsResourcePath = null;

            if (weaponCount > 0)
            {
                contentsResourcePath = SingletonMonoBehaviour<UniqueResourceManager>.instance.GetRandomResourceName("Weapons");
                weaponCount--;
            }
            else if (medKitCount > 0)
            {
                contentsResourcePath = "Props/MedKit";
                medKitCount--;
            }
            else if (treasureCount > 0)
            {
                contentsResourcePath = SingletonMonoBehaviour<UniqueResourceManager>.instance.GetRandomResourceName("Props/Treasures");
                treasureCount--;
            }

            if (segment.availablePropPositions.Count > segment.availableClosedPropPositions.Count)
            {
                // priortize
                foreach (Transform pp in segment.availablePropPositions)
                {
                    if (segment.availableClosedPropPositions.Contains(pp)) continue;

                    finalPropAnchor = pp;
                    break;
                }
            }
            else if (segment.availablePropPositions.Count > 0)
            {

                // just choose a prop anchor

                finalPropAnchor = segment.availablePropPositions[Random.Range(0, segment.availablePropPositions.Count)];
            }

            finalPropAnchor = null;

            // alternative; Spawn contents on floor instead. Treasure must spawn somewhere
            if (finalPropAnchor == null)
            {
                // Rooms that came after all counts ran out have null contents and get nothing.
                if (!string.IsNullOrEmpty(contentsResourcePath))
                {
                    // Centre cell of the segment one cell above its floor base; the present is
                    // placed only if IsFurnitureSpace reports room there with size 2, and it is
                    // lowered half a cell before scaling.
                    WorldPos contentsGridPos = houseData.worldPos + 
                        new WorldPos(segment.position.x * roomSize, 
                            houseData.GetFloorPosition(segment.position.y),
                            segment.position.z * roomSize);

                    contentsGridPos += new WorldPos(roomSize / 2, 1, roomSize / 2);

                    if (furnitureCreator.IsFurnitureSpace(contentsGridPos, 2))
                    {
                        Present presentPrefab = Resources.Load<Present>("Present");

                        Present present = Object.Instantiate<Present>(presentPrefab);

                        present.transform.position = contentsGridPos.ToVector3() * 0.45f - (Vector3.up * 0.45f * 0.5f);
                        present.AddContents(contentsResourcePath);

                        Debug.Log(" - created " + contentsResourcePath + " on FLOOR in treasure room " + segment.position);

                        // A QuestItem marked Treasure is added so the present is registered on the
                        // segment like the other quest items.
                        QuestItem questItem = present.gameObject.AddComponent<QuestItem>();
                        questItem.type = MapQuestPoint.Type.Treasure;

                        segment.questItems.Add(questItem);
                    }
                    else
                    {
                        Debug.LogWarning("No prop anchors for treasure. You solve this by allowing treasures spawn on floor");
                    }
                }

                continue;
            }

            if (!string.IsNullOrEmpty(contentsResourcePath))
            {
                var treasure = OccupyPropAnchorWithObject<Present>("Present", finalPropAnchor, segment, MapQuestPoint.Type.Treasure);
                treasure.AddContents(contentsResourcePath);

                Debug.Log(" - created " + contentsResourcePath + " in treasure room " + segment.position);
            }
            else if (warpsPerFloor[segment.position.y] == null)
            {
                var finalWarp = OccupyPropAnchorWithObject<WarpHole>("WarpHole", finalPropAnchor, segment, MapQuestPoint.Type.QuestionMark);
                warpsPerFloor[segment.position.y] = finalWarp;

                Debug.Log(" - created warphole in treasure room");
            }
            else
            {
                Debug.LogWarning("treasure creation failed!");
            }
        }

        // roof warp every floor without a warp
        for (int floor = 0; floor < floorCount; floor++)
        {
            // Each floor without a warp gets one on a closed prop position in a random segment of
            // that floor.
            if (warpsPerFloor[floor] != null) continue;

            List<RoomSegment> candidates = new List<RoomSegment>();

            for (int xPos = 0; xPos < roomsPerWall; xPos++)
            {
                for (int zPos = 0; zPos < roomsPerWall; zPos++)
                {
                    candidates.Add(houseData.segments[xPos, floor, zPos]);
                }
            }

            // Each failed pick removes its segment, so roomsPerWall squared tries are enough to
            // test every segment; a floor with no closed prop position anywhere gets no warp.
            int numCandidates = candidates.Count;
            for (int i = 0; i < numCandidates; ++i)
            {
                // Find appropriate location for a roof warp (i.e. a
                // closed prop anchor).
                RoomSegment candidateSegment = candidates[Random.Range(0, candidates.Count)];
                if(candidateSegment.availableClosedPropPositions.Count > 0)
                {
                    var propIndex = Random.Range(0, candidateSegment.availableClosedPropPositions.Count);
                    var finalPropAnchor = candidateSegment.availableClosedPropPositions[propIndex];

                    var warp = OccupyPropAnchorWithObject<WarpHole>(
                        "WarpHole", finalPropAnchor, candidateSegment, MapQuestPoint.Type.QuestionMark);

                    warpsPerFloor[candidateSegment.position.y] = warp;
                    // Rotation reset to zero local angles relative to the anchor it is parented
                    // to.
                    warp.transform.localEulerAngles = Vector3.zero;

                    break;
                }
                else
                {
                    candidates.Remove(candidateSegment);
                }
            }
        }

        // random props on available prop anchors

        foreach (RoomSegment seg in houseData.segments)
        {
            // With n free anchors the count is Random.Range(1, min(n, 5)) capped at n, so n = 3
            // gives 1 or 2 and n of 5 or more gives 1 to 4.
            int propPositionCount = seg.availablePropPositions.Count;

            int propCount = Mathf.Min(propPositionCount, Random.Range(1, Mathf.Min(propPositionCount,5)));

            for (int prop = 0; prop < propCount; prop++)
            {
                // OccupyPropAnchorWithObject removes the used anchor, so each pick draws from
                // those left; an empty prop name leaves the anchor free but still uses up one of
                // the count.
                int propIndex = Random.Range(0,seg.availablePropPositions.Count);

                Transform propAnchor = seg.availablePropPositions[propIndex];

                // Prop names come from the room's style, so fuse rooms draw from fuseRoomStyle.
                string propResourceName = seg.partOfRoom.GetRoomStyle().GetProp(true);

                if(!string.IsNullOrEmpty(propResourceName))
                {
                    OccupyPropAnchorWithObject<Transform>("Props/" + propResourceName,propAnchor,seg);                    
                }
            }
        }

        Vector3 playerStopPos = house.transform.position;
        // Centre of the footprint: half of 5 × 13 cells × 0.45 is 14.625 units on x and z; y is
        // the base of the floor above the top one, scaled, plus one unit.
        playerStopPos += (roomSize * roomsPerWall * 0.45f * 0.5f) * new Vector3(1, 0, 1);
        playerStopPos.y += houseData.GetFloorPosition(floorCount) * 0.45f + 1;

        GameObject houseAdder = Resources.Load<GameObject>("Call House Adder");

        GameObject newHouseAdder = Object.Instantiate(houseAdder);

        newHouseAdder.transform.position = playerStopPos;
        newHouseAdder.transform.parent = house.transform;
    }

    /// <summary>
    /// Loads the named prefab, places and parents the instance at the anchor, and removes the
    /// anchor from both the open and closed lists so later steps cannot reuse it. When a quest type
    /// is given, an existing QuestItem is reused or a new one is added, typed and registered on the
    /// segment. Returns the T component of the instance.
    /// </summary>
    private T OccupyPropAnchorWithObject<T>(
        string resourceName, Transform propAnchor, 
        RoomSegment seg, MapQuestPoint.Type questItem = MapQuestPoint.Type.None)
        where T : Component
    {
        var prefab = Resources.Load<T>(resourceName);
        var instance = Object.Instantiate(prefab);

        instance.transform.position = propAnchor.position;
        instance.transform.parent = propAnchor;
        seg.availablePropPositions.Remove(propAnchor);
        seg.availableClosedPropPositions.Remove(propAnchor);

        if (questItem != MapQuestPoint.Type.None)
        {
            QuestItem qi = instance.GetComponent<QuestItem>();
            if (qi == null)
            {
                qi = instance.gameObject.AddComponent<QuestItem>();
            }

            qi.type = questItem;

            // Add to room for highlighting
            seg.questItems.Add (qi);
        }

        return instance;
    }

    /// <summary>
    /// Lays skirting strips along a segment's four inner edges, reading wall blocks from World to
    /// find where each strip runs.
    /// </summary>
    private void CreateSkirting(WorldPos origin, RoomSegment room)
    {
        World world = SingletonMonoBehaviour<World>.instance;

        Color skirtingColor = room.partOfRoom.GetRoomTileSet().skirtingColor;
        float skirtingHeight = room.partOfRoom.GetRoomTileSet().skirtingHeight;

        // For one wall, walks cell by cell from edgeStart in the direction clockwise of the wall
        // until it meets a wall block or has covered roomSize cells. A cell joins the current
        // strip when its neighbour toward the wall is a wall block; otherwise the run is closed
        // and the cell skipped. Runs are stored as start offset mapped to length.
        System.Action<Direction, WorldPos, Color> addSkirting =
            delegate(Direction wallDir, WorldPos originOffset, Color color)
            {
                Direction textureDir = DirectionHelper.Opposite(wallDir);

                WorldPos edgeStart = origin + originOffset;

                WorldPos inside = DirectionHelper.DirToPos(wallDir);
                WorldPos widensTo = DirectionHelper.DirToPos(DirectionHelper.CW(wallDir));

                Dictionary<int, int> skirtings = new Dictionary<int, int>();
                int skirtingLength = 0;
                int skirtingSkipDistance = 0;

                // Example: wall neighbours at offsets 0 to 2, an open one at 3, walls at 4 and 5,
                // and offset 6 itself a wall; the loop records start 0 with length 3 at offset 3,
                // moves on to 4, counts 2 more, stops at 6, and the tail adds start 4 with length
                // 2.
                while (!(world.GetBlock(edgeStart + (widensTo * (skirtingSkipDistance + skirtingLength))) is BlockWall) &&
                       skirtingSkipDistance + skirtingLength < roomSize)
                {
                    if (!(world.GetBlock((edgeStart + (widensTo * (skirtingSkipDistance + skirtingLength)) + inside)) is BlockWall))
                    {
                        if (skirtingLength > 0)
                        {
                            skirtings.Add(skirtingSkipDistance, skirtingLength);
                            skirtingSkipDistance += skirtingLength;
                            skirtingLength = 0;
                        }
                        skirtingSkipDistance++;
                        continue;
                    }
                    skirtingLength++;
                }

                if (skirtingLength > 0)
                {
                    skirtings.Add(skirtingSkipDistance, skirtingLength);
                }

                foreach (KeyValuePair<int, int> pair in skirtings)
                {
                    // Strip start is shifted half a cell down, half a cell toward the wall
                    // (textureDir is its opposite), and half a cell back to the first cell's edge.
                    Vector3 blockPos = edgeStart.ToVector3() + (widensTo.ToVector3() * pair.Key);
                    blockPos.y -= 0.5f;
                    blockPos -= DirectionHelper.DirToPos(textureDir).ToVector3() * 0.5f;
                    blockPos -= widensTo.ToVector3() * 0.5f;

                    Cullable skirting = Object.Instantiate(this.skirtingPrefab);

                    Vector3 skirtingPosition = blockPos * 0.45f;
                    skirting.transform.position = skirtingPosition;                    

                    Vector3 skirtingScale = Vector3.up * skirtingHeight;
                    // Length on x is the run length times 4.5; height comes from the tile set and
                    // depth is fixed at 0.2.
                    skirtingScale.x = pair.Value * 0.45f * 10f;

                    float skirtingDepth = 0.2f;
                    
                    skirtingScale.z = skirtingDepth;

                    skirting.transform.localScale = skirtingScale;
                    // Faces along textureDir, away from the wall.
                    skirting.transform.forward = DirectionHelper.DirToPos(textureDir).ToVector3();

                    skirting.GetComponent<MeshRenderer>().material.color = color;

                    // Added to the segment's cullables with its other objects.
                    room.cullables.Add(skirting);
                }
            };

        // One start per wall, at (1, 1, 1), (1, 1, 12), (12, 1, 12) and (12, 1, 1) for roomSize
        // 13, all one cell above the segment's base row.
        addSkirting(Direction.west, new WorldPos(1, 1, 1), skirtingColor);
        addSkirting(Direction.north, new WorldPos(1, 1, roomSize - 1), skirtingColor);
        addSkirting(Direction.east, new WorldPos(roomSize - 1, 1, roomSize - 1), skirtingColor);
        addSkirting(Direction.south, new WorldPos(roomSize - 1, 1, 1), skirtingColor);
    }
}
