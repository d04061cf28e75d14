/*
 * Stores blocks in chunks keyed by each chunk's aligned corner, creating a chunk GameObject under
 * this one the first time a block is set in its range; reads outside any chunk return a new
 * BlockAir and create nothing. SetBlock flags the written chunk and its six face neighbours for
 * rebuild, which only reaches other chunks when the block sits on a chunk face.
 */
using System.Collections.Generic;
using UnityEngine;

public class World : SingletonMonoBehaviour<World>
{
    /// <summary>
    /// Half a block's edge in world units; chunks are positioned and scaled by 0.45 per block.
    /// </summary>
    public const float halfSize = 0.225f;

    Dictionary<WorldPos, Chunk> chunks = new Dictionary<WorldPos, Chunk>();

    public Block GetBlock(WorldPos pos)
    {
        return GetBlock(pos.x, pos.y, pos.z);
    }

    public Block GetBlock(int x, int y, int z)
    {
        Chunk chunk = GetChunk(x, y, z, false);
        if (chunk == null)
        {
            return new BlockAir();
        }
        return chunk.GetBlock(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z);
    }

    // generating: one of many blocks set in a row, the touched chunks rebuild at their next Update;
    // otherwise (an edit in play) the touched chunks that were already built rebuild at once.
    public void SetBlock(int x, int y, int z, Block block, bool generating)
    {
        Chunk chunk = GetChunk(x, y, z, true);
        chunk.SetBlock(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z, block);

        // Neighbour cells inside the same chunk return that chunk again, and absent chunks give
        // null, so the array may hold repeats and nulls.
        Chunk[] touched = { chunk, GetChunk(x - 1, y, z, false), GetChunk(x + 1, y, z, false),
            GetChunk(x, y - 1, z, false), GetChunk(x, y + 1, z, false), GetChunk(x, y, z - 1, false), GetChunk(x, y, z + 1, false) };
        foreach (Chunk c in touched)
        {
            if (c != null)
            {
                c.update = true;
            }
        }
        if (!generating)
        {
            foreach (Chunk c in touched)
            {
                if (c != null && c.update && c.meshData != null)
                {
                    c.UpdateChunk();
                }
            }
        }
    }

    Chunk GetChunk(int x, int y, int z, bool create)
    {
        // With a power-of-two chunkSize, & -chunkSize rounds down, negatives included: for 16, x
        // -1 gives -16 and x 17 gives 16.
        WorldPos key = new WorldPos(x & -Chunk.chunkSize, y & -Chunk.chunkSize, z & -Chunk.chunkSize);
        Chunk chunk;
        if (!chunks.TryGetValue(key, out chunk) && create)
        {
            GameObject go = new GameObject("Chunk " + key);
            go.transform.parent = transform;
            go.transform.localPosition = key.ToVector3() * (halfSize * 2);
            go.transform.localScale = Vector3.one * (halfSize * 2);
            chunk = go.AddComponent<Chunk>();
            chunk.world = this;
            chunk.pos = key;
            chunks.Add(key, chunk);
        }
        return chunk;
    }
}
