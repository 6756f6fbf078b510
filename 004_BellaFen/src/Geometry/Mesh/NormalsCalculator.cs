using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    /// Per-vertex normals: each vertex gets the normalised sum of the area-weighted normals of the
    /// triangles around it; a vertex without triangles gets a zero normal.
    /// </summary>
    public static class NormalsCalculator
    {
        public static void CalculateNormals(IList<Vector3D> vertices, IList<int> triangles, IList<Vector3D> normals)
        {
            for (var i = 0; i < normals.Count; i++)
            {
                normals[i] = Vector3D.Zero;
            }

            for (var i = 0; i + 2 < triangles.Count; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var faceNormal = (vertices[b] - vertices[a]) * (vertices[c] - vertices[a]);
                normals[a] += faceNormal;
                normals[b] += faceNormal;
                normals[c] += faceNormal;
            }

            for (var i = 0; i < normals.Count; i++)
            {
                if (normals[i].Magnitude > 0)
                {
                    normals[i] = normals[i].Normalized;
                }
            }
        }

        public static void CalculateNormals(LaserScanMesh mesh, IList<Vector3D> normals)
        {
            CalculateNormals(mesh.GetRawVertices(), mesh.GetRawTriangleIndices(), normals);
        }
    }
}
