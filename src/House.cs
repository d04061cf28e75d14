/*
 * Ties a HouseData to a scene object, so callers can test whether a world point lies in the house
 * and find the room segment at a point.
 */
using UnityEngine;

public class House : MonoBehaviour
{
    public HouseData data;

    public bool IsInHouse(Vector3 position)
    {
        Vector3 pos = transform.position;
        // Room count times room size gives the house width in blocks, and .45 scales blocks to
        // world units, matching the division in GetRoomsegment.
        float roomsWidth = HouseCreator.roomsPerWall * HouseCreator.roomSize * .45f;
        float roomsHeight = data.GetFloorPosition(data.floorCount) * .45f;

        if (position.x > pos.x &&
            position.x < pos.x + roomsWidth &&
            position.z > pos.z &&
            position.z < pos.z + roomsWidth &&
            position.y < roomsHeight)
        {
            return true;
        }

        return false;
    }

    public RoomSegment GetRoomsegment(Vector3 position)
    {
        // Converts world units back to block units. The int casts truncate toward zero and x and z
        // then use integer division; for example, block x 23 with house origin x 3 and room size 5
        // gives room column 4.
        position /= .45f;
        WorldPos wp = new WorldPos((int)position.x, (int)position.y, (int)position.z);
        wp -= data.worldPos;
        wp.x /= HouseCreator.roomSize;
        wp.y = data.YPositionToFloor(wp.y);
        wp.z /= HouseCreator.roomSize;
        return data.GetRoom(wp);
    }
}
