using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    /// Abstract 2d mesh, with vertices and faces
    /// </summary>
    public class Mesh2D
    {
        private readonly List<Vector2D> _vertices;
        /// <summary>
        /// Triangles are stored flat, three consecutive indices per triangle.
        /// </summary>
        private readonly List<int> _triangles;

        /// <summary>
        /// Returns a read-only view, so triangles added later still appear in it.
        /// </summary>
        public IList<int> GetTriangles() {
            return _triangles.AsReadOnly();
        }

        public IList<Vector2D> GetVertices() {
            return _vertices.AsReadOnly();
        }

        public void AddVertex(Vector2D vertex) {
            this._vertices.Add(vertex);
        }

        /// <summary>
        /// Add a new triangle via 3 indices for this mesh (vertices array will not be expanded)
        /// </summary>
        /// <param name="a">index of first vertex</param>
        /// <param name="b">index of second vertex</param>
        /// <param name="c">index of third vertex</param>
        public void AddTriangle(int a, int b, int c) {
            // Indices are not checked against the vertex count.
            _triangles.Add(a);
            _triangles.Add(b);
            _triangles.Add(c);
        }

        public Mesh2D(List<Vector2D> vertices, List<int> triangles) {
            // The caller's lists are kept, not copied, so later changes the caller makes to them
            // show up in this mesh.
            _vertices = vertices;
            _triangles = triangles;
        }

        public Mesh2D() {
            this._vertices = new List<Vector2D>();
            this._triangles = new List<int>();
        }
    }
}
