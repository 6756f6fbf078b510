/*
 * Holds one scan vertex's position, normal and colour together with two adjacency records:
 * neighbour triangle indices, allocated only on first read, and neighbour vertex indices in
 * Neighbors. AddNeighborTriangle fills both records at once. GetNeighborVertexIndices rebuilds a
 * vertex set from the triangle record through the mesh. CreateAttachedTriangles turns a
 * ring-ordered Neighbors list into AttachedTriangles, which UpdateTriangles later rewrites when
 * one vertex index is replaced by another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Triangles;

namespace BellaFen.Geometry.Mesh
{
    public class LaserScanVertex
    {
        public bool AnyNeighborTriangleSimplified { get; set; } = false;
        public int Index;
        public Vector3D Position;
        public Vector3D Normal;
        public Color Color;
        /// <summary>
        /// Starts at positive infinity, which IsMappedToRealPosition reads as not yet mapped; any
        /// other value counts as mapped.
        /// </summary>
        public double CurrentClosestDot = double.PositiveInfinity;
        public List<TriangleData> AttachedTriangles;

        private List<int> _neighborTriangleIndices;
        public List<int> NeighborTriangleIndices => _neighborTriangleIndices ?? (_neighborTriangleIndices = new List<int>());

        /// <summary>
        /// The null-conditional call avoids allocating the lazy list just to remove from it;
        /// Neighbors is allocated at construction, so its removal needs no guard.
        /// </summary>
        public void TryRemoveNeighborTriangleIndex(int i) { _neighborTriangleIndices?.Remove(i); }
        public void TryRemoveNeighborVertexIndex(int i) { Neighbors.Remove(i); }

        /// <summary>
        /// Lazily yields triangles[t] for each stored index, so the indices must be valid for the
        /// list passed in, and the index list must not change while the result is being enumerated.
        /// </summary>
        public IEnumerable<TriangleData> GetNeighborTriangles(List<TriangleData> triangles)
        {
            foreach (var t in NeighborTriangleIndices)
            {
                yield return triangles[t];
            }
        }

        public void AddNeighborVertexIndex(int a)
        {
            if (!Neighbors.Contains(a))
            {
                Neighbors.Add(a);
            }
        }

        public List<int> Neighbors = new List<int>();

        /// <summary>
        /// Clears and refills the caller's list so it can be reused. Each neighbour triangle
        /// contributes its corners other than this vertex, and duplicates are skipped by a linear
        /// Contains, so the cost grows quadratically with the neighbour count.
        /// </summary>
        public void GetNeighborVertexIndices(List<int> answer, LaserScanMesh mesh)
        {
            answer.Clear();
            for (int i = 0; i < NeighborTriangleIndices.Count; i++)
            {
                int a = mesh.Triangles[NeighborTriangleIndices[i]].A;
                int b = mesh.Triangles[NeighborTriangleIndices[i]].B;
                int c = mesh.Triangles[NeighborTriangleIndices[i]].C;

                if (a != Index && !answer.Contains(a))
                    answer.Add(a);
                if (b != Index && !answer.Contains(b))
                    answer.Add(b);
                if (c != Index && !answer.Contains(c))
                    answer.Add(c);
            }
        }

        public void AddNeighborTriangleIndex(int a)
        {
            if (!NeighborTriangleIndices.Contains(a))
                NeighborTriangleIndices.Add(a);
        }

        public void AddNeighborTriangle(TriangleData other)
        {
            if (!NeighborTriangleIndices.Contains(other.Index))
                NeighborTriangleIndices.Add(other.Index);
            if (other.A != Index)
                AddNeighborVertexIndex(other.A);
            if (other.B != Index)
                AddNeighborVertexIndex(other.B);
            if (other.C != Index)
                AddNeighborVertexIndex(other.C);
        }

        /// <summary>
        /// Replaces every corner equal to a with b in each attached triangle, e.g. (4, 7, 9) with a
        /// = 7 and b = 2 becomes (4, 2, 9). Entries are replaced by new TriangleData built from the
        /// three corners rather than edited in place, and AttachedTriangles must already be set.
        /// </summary>
        public void UpdateTriangles(int a, int b)
        {
            for (int i = 0; i < AttachedTriangles.Count; i++)
            {
                int a2 = AttachedTriangles[i].A;
                int b2 = AttachedTriangles[i].B;
                int c2 = AttachedTriangles[i].C;
                if (a2 == a)
                {
                    a2 = b;
                }
                if (b2 == a)
                {
                    b2 = b;
                }
                if (c2 == a)
                {
                    c2 = b;
                }
                AttachedTriangles[i] = new TriangleData(a2, b2, c2);
            }
        }

        /// <summary>
        /// Builds a fan of triangles from consecutive neighbour pairs and, with more than two
        /// neighbours, closes it with the last and first neighbour, so Neighbors must be in ring order.
        /// </summary>
        public void CreateAttachedTriangles()
        {
            var list = new List<TriangleData>();
            if (Neighbors.Count > 1)
            {
                for (int i = 0; i < Neighbors.Count - 1; i++)
                {
                    int b = Neighbors[i];
                    int c = Neighbors[i + 1];
                    // A fan triangle is kept only when this vertex has the smallest index of its
                    // three corners, with ties allowed. Example: Index 5 and Neighbors [7, 3, 9]:
                    // the pairs (7, 3) and (3, 9) are skipped because 3 < 5, and only the closing
                    // pair (9, 7) yields a triangle.
                    if (b >= Index && c >= Index)
                        list.Add(LaserScanMesh.GetPermutatedTriangle(new TriangleData(Index, b, c)));
                }
                int b2 = Neighbors[Neighbors.Count - 1];
                int c2 = Neighbors[0];
                // The closing pair needs at least three neighbours; with exactly two it would
                // repeat the pair the loop already handled.
                if (Neighbors.Count > 2 && b2 >= Index && c2 >= Index)
                    list.Add(LaserScanMesh.GetPermutatedTriangle(new TriangleData(Index, b2, c2)));
            }
            AttachedTriangles = list;
        }

        public bool IsMappedToRealPosition => !double.IsPositiveInfinity(CurrentClosestDot);
    }
}
