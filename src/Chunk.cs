/*
 * A cube of 16 by 16 by 16 blocks that rebuilds its per-material mesh data when flagged. Reads
 * outside its bounds go to the World in absolute coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chunk : MonoBehaviour
{
    public const int chunkSize = 16;
    static readonly Block air = new BlockAir();

    public World world;
    public WorldPos pos;
    public bool update;
    public MultiMeshData meshData;
    public List<Material> materials = new List<Material>();

    Block[,,] blocks = new Block[chunkSize, chunkSize, chunkSize];

    void Update()
    {
        if (update)
        {
            UpdateChunk();
        }
    }

    public Block GetBlock(int x, int y, int z)
    {
        if (InRange(x) && InRange(y) && InRange(z))
        {
            // Empty cells read as the shared air block.
            return blocks[x, y, z] ?? air;
        }
        // Local coordinates outside 0 to 15 are offset by the chunk position, e.g. x 16 reads the
        // world block at pos.x + 16.
        return world.GetBlock(pos.x + x, pos.y + y, pos.z + z);
    }

    public void SetBlock(int x, int y, int z, Block block)
    {
        // No range check here: local indices must be 0 to 15.
        blocks[x, y, z] = block;
    }

    static bool InRange(int i)
    {
        return i >= 0 && i < chunkSize;
    }

    public void UpdateChunk()
    {
        // Cleared first, so one set flag causes one rebuild from Update.
        update = false;
        meshData = new MultiMeshData();
        for (int x = 0; x < chunkSize; x++)
        {
            for (int y = 0; y < chunkSize; y++)
            {
                for (int z = 0; z < chunkSize; z++)
                {
                    // Only BlockMulti blocks add geometry; other blocks add nothing.
                    BlockMulti block = blocks[x, y, z] as BlockMulti;
                    if (block != null)
                    {
                        block.Blockdata(this, x, y, z, meshData);
                    }
                }
            }
        }

        // Materials follow the dictionary's key order, so index i matches the i-th mesh as long as
        // meshes is unchanged.
        materials.Clear();
        foreach (string materialId in meshData.meshes.Keys)
        {
            materials.Add(SingletonMonoBehaviour<MultiMaterialManager>.instance.GetMaterial(materialId));
        }
    }
}
