/*
 * Base voxel block that writes its faces into a MeshData. Each face adds four corners of a unit
 * cube around the block's integer position, two triangles and four UVs taken from one texture
 * atlas tile. Subclasses change solidity, tile choice or face geometry by overriding the virtual
 * methods.
 */
using UnityEngine;

[System.Serializable]
public class Block
{
    /// <summary>
    /// Each tile covers a quarter of the texture in u and v, so tile indices 0 to 3 stay within 0
    /// to 1.
    /// </summary>
    const float tileSize = 0.25f;
    /// <summary>
    /// Half the block size: faces lie half a unit from the block centre.
    /// </summary>
    const float h = 0.5f;

    [System.Serializable]
    public class Tile
    {
        /// <summary>
        /// Defaults to the empty material id and tile (0, 0).
        /// </summary>
        public string materialId = MultiMaterialManager.emptyId;
        public int x;
        public int y;
    }

    public Block() { }

    /// <summary>
    /// Base blocks use a new default tile for every direction.
    /// </summary>
    public virtual Tile TexturePosition(Direction direction)
    {
        return new Tile();
    }

    /// <summary>
    /// Base blocks count as solid on every side.
    /// </summary>
    public virtual bool IsSolid(Direction direction)
    {
        return true;
    }

    protected virtual MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return Face(meshData, Direction.up, x, y, z, new Vector3(-h, h, h), new Vector3(h, h, h), new Vector3(h, h, -h), new Vector3(-h, h, -h));
    }

    protected virtual MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return Face(meshData, Direction.down, x, y, z, new Vector3(-h, -h, -h), new Vector3(h, -h, -h), new Vector3(h, -h, h), new Vector3(-h, -h, h));
    }

    protected virtual MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return Face(meshData, Direction.north, x, y, z, new Vector3(h, -h, h), new Vector3(h, h, h), new Vector3(-h, h, h), new Vector3(-h, -h, h));
    }

    protected virtual MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return Face(meshData, Direction.east, x, y, z, new Vector3(h, -h, -h), new Vector3(h, h, -h), new Vector3(h, h, h), new Vector3(h, -h, h));
    }

    protected virtual MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return Face(meshData, Direction.south, x, y, z, new Vector3(-h, -h, -h), new Vector3(-h, h, -h), new Vector3(h, h, -h), new Vector3(h, -h, -h));
    }

    protected virtual MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return Face(meshData, Direction.west, x, y, z, new Vector3(-h, -h, h), new Vector3(-h, h, h), new Vector3(-h, h, -h), new Vector3(-h, -h, -h));
    }

    /// <summary>
    /// The four vertices must be added before AddQuadTriangles, which indexes the last four. UVs
    /// follow the same corner order: with tile (1, 2), corner a gets (0.5, 0.5), b (0.5, 0.75), c
    /// (0.25, 0.75) and d (0.25, 0.5).
    /// </summary>
    MeshData Face(MeshData meshData, Direction direction, int x, int y, int z, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        Vector3 center = new Vector3(x, y, z);
        meshData.AddVertex(center + a);
        meshData.AddVertex(center + b);
        meshData.AddVertex(center + c);
        meshData.AddVertex(center + d);
        meshData.AddQuadTriangles();

        Tile tile = TexturePosition(direction);
        float u = tileSize * tile.x;
        float v = tileSize * tile.y;
        meshData.uv.Add(new Vector3(u + tileSize, v, 0));
        meshData.uv.Add(new Vector3(u + tileSize, v + tileSize, 0));
        meshData.uv.Add(new Vector3(u, v + tileSize, 0));
        meshData.uv.Add(new Vector3(u, v, 0));
        return meshData;
    }
}
