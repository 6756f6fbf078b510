using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;

namespace BellaFen.Geometry.Triangles
{
    /// <summary>
    /// Defines a triangle as three vertex index numbers.
    /// </summary>
    public class TriangleData
    {
        /// <summary>
        /// The first vertex index as integer.
        /// </summary>
        public int A;
        /// <summary>
        /// The second vertex index as integer.
        /// </summary>
        public int B;
        /// <summary>
        /// The third vertex index as integer.
        /// </summary>
        public int C;
        /// <summary>
        /// The optional index of this triangle in a mesh.
        /// </summary>
        public int Index;

        /// <summary>
        /// Makes a deep copy of the given TriangleData.
        /// </summary>
        /// <param name="other">The TriangleData to copy.</param>
        public TriangleData(TriangleData other)
        {
            A = other.A;
            B = other.B;
            C = other.C;
            Index = other.Index;
        }

        /// <summary>
        /// Constructs a new TriangleData.
        /// </summary>
        /// <param name="index0">The left-clockwise-most index.</param>
        /// <param name="index1">The right-clockwise-most index.</param>
        /// <param name="index2">The command-clockwise-most index.</param>
        public TriangleData(int index0, int index1, int index2)
        {
            A = index0;
            B = index1;
            C = index2;
        }
        
        /// <summary>
        /// Constructs a new TriangleData.
        /// </summary>
        /// <param name="index0">The left-clockwise-most index.</param>
        /// <param name="index1">The right-clockwise-most index.</param>
        /// <param name="index2">The command-clockwise-most index.</param>
        /// <param name="index">The index of this triangle in a MeshData.</param>
        public TriangleData(int index0, int index1, int index2, int index)
        {
            A = index0;
            B = index1;
            C = index2;
            Index = index;
        }

        public TriangleData()
        {
        }

        /// <summary>
        /// Uses non-short-circuit | so all three comparisons always run; the result is the same as
        /// with ||.
        /// </summary>
        private bool HaveTwoVerticesSameIndex()
        {
            return ((A == B) | (B == C) | (A == C));
        }

        /// <summary>
        /// A triangle is valid only when its three vertex indices are distinct; this does not check
        /// that the indices exist in any mesh or that the points are not collinear.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !HaveTwoVerticesSameIndex();
            }
        }

        /// <summary>
        /// True when i is any of the three vertex indices, in any position.
        /// </summary>
        public bool Contains(int i)
        {
            return ((A == i) | (B == i) | (C == i));
        }

        /// <summary>
        /// Calculates the angle of two edges meeting in the given vertex of this triangle.
        /// </summary>
        /// <param name="vertex">The vertex to calculate the angle at.</param>
        /// <param name="mesh">The mesh this triangle refers to.</param>
        public double GetEdgeAngle(int vertex, LaserScanMesh mesh)
        {
            // The vertex is looked up before the membership test, so an index outside the mesh's
            // vertex list fails even when the method would return 0.
            var p = mesh.Vertices[vertex].Position;            
            Vector3D u, v;
            // The angle is always measured between the edges to the other two vertices, so the
            // order of A, B and C does not change the result.
            if (vertex == A)
            {
                u = mesh.Vertices[B].Position;
                v = mesh.Vertices[C].Position;
                return (u - p).AngleTo(v - p);
            }
            else if (vertex == B)
            {
                u = mesh.Vertices[A].Position;
                v = mesh.Vertices[C].Position;
                return (u - p).AngleTo(v - p);
            }
            else if (vertex == C)
            {
                u = mesh.Vertices[A].Position;
                v = mesh.Vertices[B].Position;
                return (u - p).AngleTo(v - p);
            }
            else
            {
                // A vertex that is not part of this triangle gives 0 rather than an error, so
                // callers cannot tell it apart from a degenerate angle.
                return 0.0;
            }
        }
    }
}
