/*
 * Builds a block whose six faces can each use their own tile and material, and emits only faces
 * that border a non-solid neighbour side. The constructor asks a BlockBrush2 for one tile per
 * face, keyed by the block's position. Blockdata later reads each tile's material id to pick the
 * matching MeshData inside a MultiMeshData. TexturePosition, inherited from BlockWall, keeps
 * working because the same six fields are filled.
 */
using System;

[Serializable]
public class BlockMulti : BlockWall
{
    public BlockMulti() { }

    /// <summary>
    /// Each face samples the brush with the two coordinates lying in its plane: x,y for north and
    /// south, z,y for east and west, x,z for up, and z,x for down.
    /// </summary>
    public BlockMulti(BlockBrush2 brush, WorldPos pos)
    {
        north = brush.GetTile(Direction.north, pos.x, pos.y);
        east = brush.GetTile(Direction.east, pos.z, pos.y);
        south = brush.GetTile(Direction.south, pos.x, pos.y);
        west = brush.GetTile(Direction.west, pos.z, pos.y);
        up = brush.GetTile(Direction.up, pos.x, pos.z);
        down = brush.GetTile(Direction.down, pos.z, pos.x);
    }

    public MultiMeshData Blockdata(Chunk chunk, int x, int y, int z, MultiMeshData multiMeshData)
    {
        // A face is drawn only when the neighbour across it is not solid on the side facing back;
        // for example, a block at (3,5,7) gets its up face only if (3,6,7) is not solid downward.
        if (!chunk.GetBlock(x, y + 1, z).IsSolid(Direction.down))
        {
            MeshData meshData = multiMeshData.GetMeshData(up.materialId);
            meshData.useRenderDataForCol = true;
            meshData = FaceDataUp(chunk, x, y, z, meshData);
        }

        if (!chunk.GetBlock(x, y - 1, z).IsSolid(Direction.up))
        {
            MeshData meshData = multiMeshData.GetMeshData(down.materialId);
            meshData.useRenderDataForCol = true;
            meshData = FaceDataDown(chunk, x, y, z, meshData);
        }

        if (!chunk.GetBlock(x, y, z + 1).IsSolid(Direction.south))
        {
            MeshData meshData = multiMeshData.GetMeshData(north.materialId);
            meshData.useRenderDataForCol = true;
            meshData = FaceDataNorth(chunk, x, y, z, meshData);
        }

        if (!chunk.GetBlock(x, y, z - 1).IsSolid(Direction.north))
        {
            MeshData meshData = multiMeshData.GetMeshData(south.materialId);
            meshData.useRenderDataForCol = true;
            meshData = FaceDataSouth(chunk, x, y, z, meshData);
        }

        if (!chunk.GetBlock(x + 1, y, z).IsSolid(Direction.west))
        {
            MeshData meshData = multiMeshData.GetMeshData(east.materialId);
            meshData.useRenderDataForCol = true;
            meshData = FaceDataEast(chunk, x, y, z, meshData);
        }

        if (!chunk.GetBlock(x - 1, y, z).IsSolid(Direction.east))
        {
            MeshData meshData = multiMeshData.GetMeshData(west.materialId);
            meshData.useRenderDataForCol = true;
            meshData = FaceDataWest(chunk, x, y, z, meshData);
        }

        // The result is the same MultiMeshData instance that was passed in.
        return multiMeshData;
    }
}
