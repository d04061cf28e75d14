/*
 * Accumulates vertices, triangles and UVs for a mesh, optionally mirroring them into separate
 * collision lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshData
{
    public List<Vector3> vertices = new List<Vector3>();
    public List<int> triangles = new List<int>();
    public List<Vector3> uv = new List<Vector3>();
    public List<Vector3> colVertices = new List<Vector3>();
    public List<int> colTriangles = new List<int>();
    /// <summary>
    /// Must be set before adding vertices, so that the collision lists stay in step with the render
    /// lists.
    /// </summary>
    public bool useRenderDataForCol;

    public void AddVertex(Vector3 vertex)
    {
        vertices.Add(vertex);
        if (useRenderDataForCol)
        {
            colVertices.Add(vertex);
        }
    }

    public void AddQuadTriangles()
    {
        AddQuad(triangles, vertices.Count);
        if (useRenderDataForCol)
        {
            AddQuad(colTriangles, colVertices.Count);
        }
    }

    /// <summary>
    /// Indexes the last four vertices as two triangles; with 8 vertices it adds 4, 5, 6 and 4, 6,
    /// 7.
    /// </summary>
    static void AddQuad(List<int> tris, int count)
    {
        tris.Add(count - 4);
        tris.Add(count - 3);
        tris.Add(count - 2);
        tris.Add(count - 4);
        tris.Add(count - 2);
        tris.Add(count - 1);
    }
}
