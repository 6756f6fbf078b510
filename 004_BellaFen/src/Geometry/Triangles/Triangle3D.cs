/*
 * Triangle3D ties three Vertex objects into a mesh face. Construction adds the face to each
 * vertex's Faces, makes all three vertices neighbors of each other and computes the normal.
 * ReplaceVertex swaps one corner, moves the face's membership, prunes the old vertex's links,
 * rebuilds the links among the current corners and recomputes the normal. Dispose removes the face
 * and its edge links from its vertices. Collinear flags degenerate faces by comparing side
 * lengths.
 */
using System;
using System.Collections.Generic;

using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;

namespace BellaFen.Geometry.Triangles
{
    public class Triangle3D : IDisposable
    {
        private bool _disposedValue;

        public Vertex[] Vertex = new Vertex[3];
        public Vector3D Normal = new Vector3D(0.0, 0.0, 0.0);

        public Triangle3D(Vertex vertex0, Vertex vertex1, Vertex vertex2)
        {
            Vertex[0] = vertex0;
            Vertex[1] = vertex1;
            Vertex[2] = vertex2;
            ComputeNormal();

            // The Contains check keeps each neighbor listed once, even when a vertex is shared by
            // several faces.
            for (int i = 0; i <= 2; i++)
            {
                Vertex[i].Faces.Add(this);
                for (int j = 0; j <= 2; j++)
                    if (i != j && !Vertex[i].Neighbors.Contains(Vertex[j]))
                        Vertex[i].Neighbors.Add(Vertex[j]);
            }
        }

        /// <summary>
        /// Leaves every Vertex entry null and Normal zero, and registers nothing with any vertex.
        /// </summary>
        public Triangle3D() { }

        public void ComputeNormal()
        {
            Vector3D A = Vertex[0].Position;
            Vector3D B = Vertex[1].Position;
            Vector3D C = Vertex[2].Position;

            // A zero-magnitude result is left unnormalized, so a degenerate face keeps a zero
            // normal.
            Normal = (B - A) * (C - B);
            if (Normal.Magnitude == 0.0)
                return;

            Normal.Normalize();
        }

        /// <summary>
        /// The caller must pass an actual corner: if oldVertex is neither corner 0 nor corner 1,
        /// corner 2 is replaced.
        /// </summary>
        public void ReplaceVertex(Vertex oldVertex, Vertex newVertex)
        {
            if (oldVertex == Vertex[0])
                Vertex[0] = newVertex;
            else if (oldVertex == Vertex[1])
                Vertex[1] = newVertex;
            else
                Vertex[2] = newVertex;

            // Face membership moves before the pruning below runs, so the old vertex no longer
            // lists this face by then.
            oldVertex.Faces.Remove(this);
            newVertex.Faces.Add(this);

            for (int i = 0; i <= 2; i++)
            {
                oldVertex.RemoveIfNonNeighbor(Vertex[i]);
                Vertex[i].RemoveIfNonNeighbor(oldVertex);
            }
            // Re-adding links among the current corners connects newVertex to the other two.
            for (int i = 0; i <= 2; i++)
                for (int j = 0; j <= 2; j++)
                    if (i != j && !Vertex[i].Neighbors.Contains(Vertex[j]))
                        Vertex[i].Neighbors.Add(Vertex[j]);

            // A corner has moved, so the cached normal is recomputed.
            ComputeNormal();
        }

        public bool HasVertex(Vertex vertex) => vertex == Vertex[0] || vertex == Vertex[1] || vertex == Vertex[2];

        public bool Collinear()
        {
            // A, B and C are the side vectors between corners 0-1, 0-2 and 1-2.
            var A = new Vector3D
            {
                X = Vertex[0].Position.X - Vertex[1].Position.X,
                Y = Vertex[0].Position.Y - Vertex[1].Position.Y,
                Z = Vertex[0].Position.Z - Vertex[1].Position.Z,
            };

            var B = new Vector3D
            {
                X = Vertex[0].Position.X - Vertex[2].Position.X,
                Y = Vertex[0].Position.Y - Vertex[2].Position.Y,
                Z = Vertex[0].Position.Z - Vertex[2].Position.Z,
            };

            var C = new Vector3D
            {
                X = Vertex[1].Position.X - Vertex[2].Position.X,
                Y = Vertex[1].Position.Y - Vertex[2].Position.Y,
                Z = Vertex[1].Position.Z - Vertex[2].Position.Z,
            };

            // Longest side is distances[2], and the shape is flat when it equals the other two
            // summed. The gap is rounded to two places first, so sides 3, 4 and 7.004 count as
            // collinear but 7.006 does not.
            var distances = new List<double> { A.Magnitude, B.Magnitude, C.Magnitude };
            distances.Sort();

            //side + side - hypotenuse = 0
            return Math.Abs(Math.Round(distances[2] - distances[1] - distances[0], 2)) < 9.9999999999999995E-05;
        }

        /// <summary>
        /// The _disposedValue flag makes repeat calls do nothing. The null checks let a triangle
        /// built with the empty constructor be disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    for (int i = 0; i <= 2; i++)
                        if (Vertex[i] != null)
                            Vertex[i].Faces.Remove(this);
                    for (int i = 0; i <= 2; i++)
                    {
                        // j = (i + 1) % 3 pairs corners 0-1, 1-2 and 2-0, and each edge is pruned
                        // in both directions.
                        int j = (i + 1) % 3;
                        if (Vertex[i] != null && Vertex[j] != null)
                        {
                            Vertex[i].RemoveIfNonNeighbor(Vertex[j]);
                            Vertex[j].RemoveIfNonNeighbor(Vertex[i]);
                        }
                    }
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
