/*
 * Places furniture in one room segment by checking the block world for air and then marking the
 * blocks it uses as furniture. CreateFurnitureInRoom runs four passes in order: up to two pieces
 * along walls that aren't open, at most one destroyable piece on the floor, up to four hanging
 * pieces on walls, and at most one placed piece turned living. Each piece takes cells that are
 * spacing blocks on a side. IsFurnitureSpace tests those cells for BlockAir. CreateFurniture
 * positions and rotates the instance and calls FillFurnitureSpace, so later checks in the same
 * room see that space as taken. Furniture names come from the room's style, whose counts drop as
 * pieces are placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FurnitureCreator
{
    /// <summary>
    /// This is the side length, in blocks, of one furniture cell, and multi-cell footprints are
    /// scaled by it.
    /// </summary>
    public const int spacing = 3;

    private World world;
    private int roomSize;
    private House house;

    public FurnitureCreator(int roomSize, House house)
    {
        world = SingletonMonoBehaviour<World>.instance;
        this.roomSize = roomSize;
        this.house = house;
    }

    public void CreateFurnitureInRoom(WorldPos origin, RoomSegment room)
    {
        // Wall positions run from 1 to size, so with roomSize 12, size is 9 and a cell starting at
        // 9 covers blocks 9 to 11.
        int size = roomSize - spacing;
        List<Furniture> tempCullables = new List<Furniture>();

        // Set up to check all the walls for space, and skip any that have
        //   an open wall value.
        int maxPositions = ((size * 2) + ((size - 2) * 2));
        int maxCount = 2;

        // A random start with modulo wrap-around varies which wall is tried first, while each
        // index is still visited once.
        int startPos = Random.Range(0, maxPositions);
        WorldPos wp = new WorldPos(1, 0, 0);
        for (int i = 0; i < maxPositions; i++)
        {
            int index = (startPos + i) % maxPositions;
            Direction frontDir = Direction.none;
            // With size 9 and 32 positions, index 3 lands on the west wall at (1, z 4), and index
            // 30 on the east wall at z = 9 - 2 + 1 = 8. Middle indices alternate between south on
            // even and north on odd offsets, so index 12 (offset 3) gives north with x = 1 + 1 =
            // 2. Each piece faces away from its wall.
            if (index < size || index > (maxPositions - size))
            {
                if (index < size)
                {
                    wp.x = 1;
                    wp.z = (index % size) + 1;

                    if (room.west == RoomSegment.WallType.open) { continue; }
                    frontDir = Direction.east;
                }
                else
                {
                    wp.x = size;
                    wp.z = (size - ((maxPositions - index))) + 1;

                    if (room.east == RoomSegment.WallType.open) { continue; }
                    frontDir = Direction.west;
                }
            }
            else if ((index - size) % 2 == 0)
            {
                wp.z = 1;
                wp.x = 1 + ((index - size) / 2 % size);

                if (room.south == RoomSegment.WallType.open) { continue; }
                frontDir = Direction.north;
            }
            else
            {
                wp.z = size;
                wp.x = 1 + ((index - size) / 2 % size);

				if (room.north == RoomSegment.WallType.open) { continue; }
                frontDir = Direction.south;
            }

            WorldPos pos = origin + wp;

            if (IsFurnitureSpace(pos, spacing))
            {
                string furnitureString = room.partOfRoom.GetRoomStyle().GetFurniture(false, false);
                // An empty name from the style ends the whole wall pass, not only this position.
                if (string.IsNullOrEmpty(furnitureString)) { break; }

                Furniture furnitureResource = Resources.Load<Furniture>("Furniture/" + furnitureString);

                // The single-cell check above already covers one-cell pieces, but larger ones need
                // every cell of their rotated footprint free.
                if (furnitureResource.size.x > 1 || furnitureResource.size.z > 1)
                {
                    WorldPos furnSize = GetRotatedFurnitureSize(furnitureResource.size, frontDir);
                    if (!IsFurnitureSpace(pos, furnSize, spacing))
                    {
						continue;
                    }
                }

                // The style count is decreased only after the fit checks pass, so a rejected large
                // piece isn't counted.
                room.partOfRoom.GetRoomStyle().DecreaseFurnitureAmount(furnitureResource.name);

                Furniture furniture = CreateFurniture(pos, furnitureResource, frontDir);

                room.AddPropPositions(furniture);

                tempCullables.Add(furniture);

                maxCount--;
                if (maxCount <= 0) { break; }
            }
        }

        // Open walls let the floor area reach the room edge, while closed ones keep a band of
        // spacing blocks free; with roomSize 12 and all walls closed, x and z both run from 3 to
        // 8.
        int minPos = room.west == RoomSegment.WallType.open ? 0 : spacing;
        int maxPos = room.east == RoomSegment.WallType.open ? roomSize : roomSize - spacing;
        int minZ = room.south == RoomSegment.WallType.open ? 0 : spacing;
        int maxZ = room.north == RoomSegment.WallType.open ? roomSize : roomSize - spacing;

        List<WorldPos> floorSpaces = new List<WorldPos>();
        for (int z = minZ; z < maxZ; z++)
        {
            for (int x = minPos; x < maxPos; x++)
            {
                floorSpaces.Add(new WorldPos(x, 0, z));
            }
        }

        maxCount = Random.Range(0, 2);
        while (maxCount > 0 && floorSpaces.Count > 0)
        {
            int index = Random.Range(0, floorSpaces.Count);
            WorldPos buster = origin + floorSpaces[index];
            // Each tried position is removed, so the loop ends once the list is empty even if
            // nothing fits.
            floorSpaces.RemoveAt(index);

            Direction[] dirs = new Direction[] { Direction.north, Direction.east, Direction.south, Direction.west };
            // The random facing also decides whether the footprint's x and z are swapped.
            Direction parallelDir = dirs[Random.Range(0, dirs.Length)];

            if (IsFurnitureSpace(buster, spacing))
            {
                string furnitureString = room.partOfRoom.GetRoomStyle().GetDestroyableFurniture(false);
                if (string.IsNullOrEmpty(furnitureString)) { break; }

                Furniture furnitureResource = Resources.Load<Furniture>("Furniture/" + furnitureString);

                if (furnitureResource.size.x > 1 || furnitureResource.size.z > 1)
                {
                    WorldPos furnSize = GetRotatedFurnitureSize(furnitureResource.size, parallelDir);
                    if (!IsFurnitureSpace(buster, furnSize, spacing))
                    {
                        Debug.Log("failed to place big furniture inside room: " + furnitureResource.name);
                        continue;
                    }
                }

                room.partOfRoom.GetRoomStyle().DecreaseFurnitureAmount(furnitureResource.name);


                Furniture busterFurniture = CreateFurniture(buster, furnitureResource, parallelDir);

                tempCullables.Add(busterFurniture);
                room.AddPropPositions(busterFurniture);


                maxCount--;
            }
        }

        // Hanging furniture
        maxCount = 4;
        // Positions here are built up step by step in wp, including on skipped open walls. With
        // size 9, indices 0 to 8 give x = 1 with z = 1 to 9. Middle indices alternate south (z =
        // 1, x advancing by one) and north (z = 9 at that x). Index 23 leaves x = 9 and z = 1, so
        // east indices 24 to 31 give z = 2 to 9.
        wp = new WorldPos(1, 0, 0);
        for (int i = 0; i < maxPositions; i++)
        {
            Direction frontDir = Direction.none;

            if (i < size || i > (maxPositions - size))
            {
                wp.z += 1;
                if (i < size)
                {
                    if (room.west == RoomSegment.WallType.open) { continue; }
                    frontDir = Direction.east;
                }
                else
                {
                    if (room.east == RoomSegment.WallType.open) { continue; }
                    frontDir = Direction.west;
                }
            }
            else if ((i - size) % 2 == 0)
            {
                wp.z = 1;
                wp.x += 1;

                if (room.south == RoomSegment.WallType.open) { continue; }
                frontDir = Direction.north;
            }
            else
            {
                wp.z = size;

                if (room.north == RoomSegment.WallType.open) { continue; }
                frontDir = Direction.south;
            }


            string furnitureString = room.partOfRoom.GetRoomStyle().GetHangingFurniture();

            if (string.IsNullOrEmpty(furnitureString)) { break; }

            Furniture furnitureResource = Resources.Load<Furniture>("Furniture/" + furnitureString);

            // The piece's hangingHeight lifts both the fit check and the placement off the floor.
            wp.y = furnitureResource.hangingHeight;

            WorldPos pos = origin + wp;

            WorldPos furnSize = GetRotatedFurnitureSize(furnitureResource.size, frontDir);
            // Hanging pieces are always checked over their full rotated footprint, even when they
            // take a single cell.
            if (!IsFurnitureSpace(pos, furnSize, spacing))
            {
                continue;
            }

            room.partOfRoom.GetRoomStyle().DecreaseFurnitureAmount(furnitureResource.name);

            Furniture furniture = CreateFurniture(pos, furnitureResource, frontDir);

            room.AddPropPositions(furniture);

            tempCullables.Add(furniture);

            maxCount--;
            if (maxCount <= 0) { break; }
        }


        // Every placed piece joins the room's cullables before the temporary list is drained
        // below.
        foreach (Furniture c in tempCullables)
        {
            room.cullables.Add(c);
        }

        maxCount = Random.Range(0, 2);

        while (maxCount > 0 && tempCullables.Count > 0)
        {
            int index = Random.Range(0, tempCullables.Count);
            Furniture cullable = tempCullables[index];
            tempCullables.Remove(cullable);


            // A neverLiving pick doesn't use up the count, so drawing goes on until a living
            // candidate is found or the list runs out. Every drawn piece, living or not, loses its
            // prop positions from both available lists.
            if (!cullable.neverLiving)
            {
                LivingFurniture livingFurniture = cullable.gameObject.AddComponent<LivingFurniture>();
                room.livingFurniture.Add(livingFurniture);

                maxCount--;
            }

            foreach (Transform pos in cullable.propPositions)
            {
                room.availablePropPositions.Remove(pos);
                room.availableClosedPropPositions.Remove(pos);
            }
        }
    }

    private Furniture CreateFurniture(WorldPos corner, Furniture furnitureResource, Direction frontDirection = Direction.none)
    {
        Furniture furniture = Object.Instantiate(furnitureResource);

        // Pivot is always bottom left corner of the "top" side of the furniture
        WorldPos furnitureSize = GetRotatedFurnitureSize(furniture.size, frontDirection);
        // The centre offset counts the extra cells: a rotated size of (2, 1, 1) gives (1, 0, 0),
        // which after scaling by spacing * 0.5 moves the position 1.5 blocks along x to the middle
        // of the two cells.
        WorldPos furnitureCenter = new WorldPos(furnitureSize);
        furnitureCenter.x -= 1;
        furnitureCenter.y = 0;
        furnitureCenter.z -= 1;

        // In block units, -0.5 + 3 * 0.5 = 1 puts the position at the middle of the corner cell on
        // x and z.
        Vector3 pos = new Vector3(-.5f, -.5f, -.5f) + new Vector3(spacing, 0, spacing) * .5f;

        // This must be here, because not all furniture are placed against the
        //   appropriate wall before this point.
        if (furniture.hangingHeight > 0)
        {
            // A hanging piece moves half a cell back toward its wall, against frontDirection;
            // facing north, z drops by 1.5 blocks.
            if (frontDirection == Direction.north) { pos.z -= spacing * .5f; }
            else if (frontDirection == Direction.south) { pos.z += spacing * .5f; }
            else if (frontDirection == Direction.east) { pos.x -= spacing * .5f; }
            else if (frontDirection == Direction.west) { pos.x += spacing * .5f; }
        }

        pos = corner.ToVector3() + pos;

        // Move corner to gameObject's center
        pos += furnitureCenter.ToVector3() * spacing * .5f;

        // Apply lonely blocks' scale
        pos *= .45f;

        furniture.transform.position = pos;
        furniture.transform.parent = house.transform;
        furniture.name = furnitureResource.name + furniture.GetInstanceID();

        // Rotate after applying position for ease of calculations
        if (frontDirection != Direction.none)
        {
            if (frontDirection == Direction.east) { furniture.transform.Rotate(0f, 90f, 0f); }
            else if (frontDirection == Direction.south) { furniture.transform.Rotate(0f, 180f, 0f); }
            else if (frontDirection == Direction.west) { furniture.transform.Rotate(0f, 270f, 0f); }
        }

        // The block region marked as furniture is the rotated size times spacing, starting at the
        // corner cell, including its height.
        WorldPos fillArea = furnitureSize * spacing;
        FillFurnitureSpace(corner, fillArea.x, fillArea.z, fillArea.y);

        return furniture;
    }

    /// <summary>
    /// East and west facings are a quarter turn, so x and z swap: (2, 1, 1) facing east becomes (1,
    /// 1, 2).
    /// </summary>
    private WorldPos GetRotatedFurnitureSize(WorldPos furnitureSize, Direction frontDirection)
    {
        WorldPos size = new WorldPos(furnitureSize);
        if (frontDirection == Direction.west || frontDirection == Direction.east)
        {
            size.x = furnitureSize.z;
            size.z = furnitureSize.x;
        }

        return size;
    }

    /// <summary>
    /// This counts free cells among the eight neighbours of each footprint cell, skipping cells
    /// inside the footprint. A free cell that borders two footprint cells counts twice.
    /// </summary>
    private int GetSpacesAroundFurniture(WorldPos corner, int spaceSize, WorldPos furnitureSize, Direction frontDirection)
    {
        int spaces = 0;

        WorldPos rotatedSize = GetRotatedFurnitureSize(furnitureSize, frontDirection);

        List<WorldPos> furnitureSpaces = new List<WorldPos>();
        for (int y = 0; y < rotatedSize.z; y++)
        {
            for (int x = 0; x < rotatedSize.x; x++)
            {
                furnitureSpaces.Add(new WorldPos(x, 0, y));
            }
        }

        System.Action<WorldPos> checkPosition = (checkPos) =>
        {
            // If this space is not part of the furniture and there is air in the space around the furniture
            if (!furnitureSpaces.Contains(checkPos) && IsFurnitureSpace(corner + checkPos * spacing, spacing))
                spaces++;
        };

        // Go counterclockwise along the diagonal directions
        foreach (WorldPos furnitureSpace in furnitureSpaces)
        {
            checkPosition(furnitureSpace + new WorldPos(1, 0, 0));
            checkPosition(furnitureSpace + new WorldPos(1, 0, 1));
            checkPosition(furnitureSpace + new WorldPos(0, 0, 1));
            checkPosition(furnitureSpace + new WorldPos(-1, 0, 1));
            checkPosition(furnitureSpace + new WorldPos(-1, 0, 0));
            checkPosition(furnitureSpace + new WorldPos(-1, 0, -1));
            checkPosition(furnitureSpace + new WorldPos(0, 0, -1));
            checkPosition(furnitureSpace + new WorldPos(1, 0, -1));
        }

        return spaces;
    }

    /// <summary>
    /// Each cell of the footprint is checked as a cube at corner + offset * spaceSize, and a zero
    /// size on any axis returns true.
    /// </summary>
    public bool IsFurnitureSpace(WorldPos corner, WorldPos furnitureSize, int spaceSize)
    {
		for (int y = 0; y < furnitureSize.y; y++)
        {
            for (int z = 0; z < furnitureSize.z; z++)
            {
                for (int x = 0; x < furnitureSize.x; x++)
                {
                    if (!IsFurnitureSpace(corner + new WorldPos(x, y, z) * spaceSize, spaceSize))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true only if all spaceSize cubed blocks from the corner are BlockAir, so earlier
    /// furniture or any other non-air block fails it.
    /// </summary>
    public bool IsFurnitureSpace(WorldPos corner, int spaceSize)
    {
        for (int y = 0; y < spaceSize; y++)
        {
            for (int z = 0; z < spaceSize; z++)
            {
                for (int x = 0; x < spaceSize; x++)
                {
                    if (!(world.GetBlock(corner.x + x, corner.y + y, corner.z + z) is BlockAir))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    public void FillFurnitureSpace(WorldPos corner, int xSize, int zSize, int yHeight = 1)
    {
        for (int y = 0; y < yHeight; y++)
        {
            for (int z = 0; z < zSize; z++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    // Only air is replaced, so blocks already inside the region stay as they are.
                    if (world.GetBlock(corner.x + x, corner.y + y, corner.z + z) is BlockAir)
                    {
                        world.SetBlock(corner.x + x, corner.y + y, corner.z + z, new BlockFurniture(), true);
                    }
                }
            }
        }

        Vector3 fillPos = corner.ToVector3();
        // Only the first fill at a given corner is recorded, and a later fill there keeps the
        // first size.
        if (!HouseCreator.gizmoCubes.ContainsKey(fillPos))
        {
            HouseCreator.gizmoCubes.Add(fillPos, new Vector3(xSize, yHeight, zSize));
        }
    }

}
