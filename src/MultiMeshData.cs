/*
 * Keeps one MeshData per material id.
 */
using System.Collections.Generic;

public class MultiMeshData
{
    public Dictionary<string, MeshData> meshes = new Dictionary<string, MeshData>();

    /// <summary>
    /// Creates and stores an empty MeshData the first time an id is asked for.
    /// </summary>
    public MeshData GetMeshData(string materialId)
    {
        MeshData meshData;
        if (!meshes.TryGetValue(materialId, out meshData))
        {
            meshData = new MeshData();
            meshes.Add(materialId, meshData);
        }
        return meshData;
    }
}
