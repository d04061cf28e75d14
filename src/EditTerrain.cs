/*
 * Converts world-space points and raycast hits to integer block coordinates on a grid whose blocks
 * are 0.45 units wide, then reads or writes that block through the world of the Chunk that was
 * hit. A hit point lying on a block face is nudged half a block along the hit normal, inward by
 * default or outward when adjacent is true, so it resolves to the struck block or to the one in
 * front of it.
 */
using UnityEngine;

public static class EditTerrain
{
    public static WorldPos GetBlockPos(Vector3 pos)
    {
        float offset = 0.45f;
        // Dividing by the block width gives block units, and RoundToInt picks the nearest block;
        // for example, x = 0.9 becomes 2.0 and then 2.
        pos /= offset;

        WorldPos blockPosition = new WorldPos(
            Mathf.RoundToInt(pos.x),
            Mathf.RoundToInt(pos.y),
            Mathf.RoundToInt(pos.z));

        return blockPosition;
    }

    public static WorldPos GetBlockPos(RaycastHit hit, bool adjacent = false)
    {
        Vector3 pos = new Vector3(
            MoveWithinBlock(hit.point.x, hit.normal.x, adjacent),
            MoveWithinBlock(hit.point.y, hit.normal.y, adjacent),
            MoveWithinBlock(hit.point.z, hit.normal.z, adjacent));

        return GetBlockPos(pos);
    }

    private static float MoveWithinBlock(float pos, float norm, bool adjacent = false)
    {
        float offset = .45f;
        pos /= offset;

        // Only a coordinate exactly halfway between two block centres lies on a face, and half the
        // normal breaks the tie: 0.5 with normal +1 becomes 0 inward or 1 when adjacent.
        if (pos - (int)pos == 0.5f || pos - (int)pos == -0.5f)
        {
            if (adjacent)
            {
                pos += (norm / 2);
            }
            else
            {
                pos -= (norm / 2);
            }
        }
        return pos * offset;
    }

    public static bool SetBlock(RaycastHit hit, Block block, bool adjacent = false)
    {
        Chunk chunk = hit.collider.GetComponent<Chunk>();
        // A hit on a collider without a Chunk reports failure and edits nothing.
        if (chunk == null)
        {
            return false;
        }

        WorldPos pos = GetBlockPos(hit, adjacent);

        chunk.world.SetBlock(pos.x, pos.y, pos.z, block, false);

        return true;
    }

    public static Block GetBlock(RaycastHit hit, bool adjacent = false)
    {
        Chunk chunk = hit.collider.GetComponent<Chunk>();
        if (chunk == null)
        {
            return null;
        }

        WorldPos pos = GetBlockPos(hit, adjacent);

        Block block = chunk.world.GetBlock(pos.x, pos.y, pos.z);

        return block;
    }
}
