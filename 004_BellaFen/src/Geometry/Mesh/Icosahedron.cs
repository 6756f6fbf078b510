/*
 * Builds a sphere-like triangle mesh. The constructor loads a 12-vertex, 20-triangle base solid
 * and then calls Subdivide4 q times. Each pass splits every triangle into four through its edge
 * midpoints. Subdivide4 copies the current positions into a working list, lets GetNewVertex append
 * one midpoint per distinct edge, and then rebuilds Vertices and Triangles from the working lists.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Triangles;
using BellaFen.Geometry.Mesh;

namespace BellaFen.Geometry.Mesh
{
    class Icosahedron
    {
        /// <summary>
        /// Index triples into Vertices; the list grows fourfold per subdivision, giving 20, 80 and
        /// 320 triangles for q = 0, 1 and 2.
        /// </summary>
        public List<TriangleData> Triangles;

        private List<TriangleData> _triangles;
        /// <summary>
        /// Maps an edge, stored in the order first seen, to the index of its midpoint; it lives for
        /// only one Subdivide4 pass.
        /// </summary>
        private Dictionary<Tuple<int, int>, int> _newVertices;
        public List<LaserScanVertex> Vertices = new List<LaserScanVertex>();
        private List<Vector3D> _vertices = new List<Vector3D>();
        /// <summary>
        /// About 0.618, the reciprocal of the golden ratio; it is the short coordinate of the base
        /// vertices below.
        /// </summary>
        public static double GoldenRatio = (Math.Sqrt(5) - 1) /2;

        /// <summary>
        /// Base positions at indices 0 to 11, which the triples in IcosahedronIndices refer to.
        /// </summary>
        private static readonly List<Vector3D> IcosahedronVertices = new List<Vector3D>()
        {
            new Vector3D(-GoldenRatio, 0, 1),
            new Vector3D(GoldenRatio, 0, 1),
            new Vector3D(-GoldenRatio, 0, -1),
            new Vector3D(GoldenRatio, 0, -1),

            new Vector3D(0, 1, GoldenRatio),
            new Vector3D(0, 1, -GoldenRatio),
            new Vector3D(0, -1, GoldenRatio),
            new Vector3D(0, -1, -GoldenRatio),

            new Vector3D(1, GoldenRatio, 0),
            new Vector3D(-1, GoldenRatio, 0),
            new Vector3D(1, -GoldenRatio, 0),
            new Vector3D(-1, -GoldenRatio, 0)
        };

        private static readonly List<TriangleData> IcosahedronIndices = new List<TriangleData>()
        {
            new TriangleData (1, 4, 0),
            new TriangleData (4, 9, 0),
            new TriangleData (4, 5, 9),


            new TriangleData (8, 5, 4),
            new TriangleData (1, 8, 4),
            new TriangleData (1, 10, 8),

            new TriangleData (10, 3, 8),
            new TriangleData (8, 3, 5),
            new TriangleData (3, 2, 5),

            new TriangleData (3, 7, 2),
            new TriangleData (3, 10, 7),
            new TriangleData (10, 6, 7),

            new TriangleData (6, 11, 7),
            new TriangleData (6, 0, 11),
            new TriangleData (6, 1, 0),

            new TriangleData (10, 1, 6),
            new TriangleData (11, 0, 9),
            new TriangleData (2, 11, 9),
            new TriangleData (5, 2, 9),
            new TriangleData (11, 2, 7),
        };

        private List<Vector3D> GetPositions()
        {
            List<Vector3D> ret = new List<Vector3D>();
            foreach (var x in Vertices)
            {
                ret.Add(x.Position);
            }
            return ret;
        }

        public Icosahedron(int q)
        {
            int cnt = 0;
            foreach (var v in IcosahedronVertices)
            {
                Vertices.Add(new LaserScanVertex() { Index = cnt, Position = v});
                cnt++;
            }

            // With q of 0, Triangles stays the same list object as the static table shared by
            // every instance.
            Triangles = IcosahedronIndices;

            for (int j = 0; j < q; j++)
            {
                Subdivide4();
            }
        }

        public void Subdivide4()
        {
            // Created fresh each pass, so midpoints from an earlier pass never match edges of this
            // one.
            _newVertices = new Dictionary<Tuple<int, int>, int>();
            // Working copy of the positions; new midpoints are appended after the existing ones,
            // so old vertex indices stay valid.
            _vertices = GetPositions();
            _triangles = new List<TriangleData>();

            int tCount;
            int i;
            
            tCount = Triangles.Count;
            for (var t = 0; t < tCount; t++)
            {
                var oldTriangle = Triangles[t];

                int i1 = oldTriangle.A;
                int i2 = oldTriangle.B;
                int i3 = oldTriangle.C;

                // Midpoints of the three edges, each created once per pass however many triangles
                // share that edge.
                var i12 = GetNewVertex(i1, i2);
                var i23 = GetNewVertex(i2, i3);
                var i31 = GetNewVertex(i3, i1);

                // Three corner triangles plus the central one made of the three midpoints.
                _triangles.AddRange(new TriangleData[]
                {
                    new TriangleData(i1, i12, i31),
                    new TriangleData(i2, i23, i12),
                    new TriangleData(i3, i31, i23),
                    new TriangleData (i12, i23, i31)
                });
            }
            
            // Vertices is rebuilt so that every LaserScanVertex Index equals its position in the
            // list.
            Vertices.Clear();
            i = 0;
            foreach (var v in _vertices)
            {
                Vertices.Add(new LaserScanVertex() { Index = i, Position = v });
                i++;
            }
            Triangles = _triangles;
        }

        private int GetNewVertex(int i1, int i2)
        {
            var newKey = new Tuple<int, int>(i1, i2);
            var newKeyReverse = new Tuple<int, int>(i2, i1);

            // Both orders are checked because adjacent triangles visit a shared edge in opposite
            // directions; only the first order seen is stored.
            if (_newVertices.ContainsKey(newKey))
                return _newVertices[newKey];
            if (_newVertices.ContainsKey(newKeyReverse))
                return _newVertices[newKeyReverse];

            // The midpoint takes the next free index; on the first pass the first new one is 12.
            var newIndex = _vertices.Count;
            _newVertices.Add(newKey, newIndex);

            // Plain average of the two endpoints, so the new point lies on the edge between them.
            _vertices.Add((_vertices[i1] + _vertices[i2]) * 0.5);

            return newIndex;
        }
        

    }
}
