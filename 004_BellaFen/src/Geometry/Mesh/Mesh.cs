/*
 * Builds a progressive mesh by edge collapse. Load repeatedly removes the vertex with the lowest
 * Distance, merging it into its CollapseCandidate. It then renumbers the vertices so the last
 * vertex removed gets index 0 and the first gets the highest index, and _collapseMap records, per
 * new index, the index it collapsed into. Setting Compression keeps the first fraction of vertices
 * and routes each higher corner through _collapseMap until it lands in that range. It then drops
 * triangles that became degenerate and exposes the surviving vertices in Vertices.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Triangles;
using System;
using System.Collections.Generic;
using System.IO;

namespace BellaFen.Geometry.Mesh
{
    public class Mesh
    {
        private readonly List<Vector3D> _uncompressedVertices = new List<Vector3D>();
        public List<TriangleData> UncompressedTriangles = new List<TriangleData>();

        private readonly List<TriangleData> _triangleDataList = new List<TriangleData>();
        public List<Vector3D> Vertices { get; } = new List<Vector3D>();

        private int[] _collapseMap = new int[0];
        private double _compression;
        private readonly List<Vertex> _vertices = new List<Vertex>();

        internal readonly List<Triangle3D> Triangles = new List<Triangle3D>();

        /// <summary>
        /// Takes an n×3 array of coordinates and an m×3 array of corner indices; row counts come
        /// from Length / 3, so both arrays need exactly three columns. Unlike the list constructor,
        /// it leaves Vertices empty until Compression is set to a new value.
        /// </summary>
        public Mesh(double[,] vertices, int[,] triangles)
        {
            var points = new List<Vector3D>();
            var tris = new List<TriangleData>();
            for (int i = 0; i <= vertices.Length / 3 - 1; i++)
                points.Add(new Vector3D(vertices[i, 0], vertices[i, 1], vertices[i, 2]));
            for (int i = 0; i <= triangles.Length / 3 - 1; i++)
                tris.Add(new TriangleData(triangles[i, 0], triangles[i, 1], triangles[i, 2]));
            _uncompressedVertices = points;
            UncompressedTriangles = tris;
            Load();
        }

        /// <summary>
        /// Copies every input item, so Load renumbers only its own TriangleData objects and never
        /// the caller's. Vertices and _triangleDataList also get full copies in input order, so the
        /// full mesh is readable before Compression is ever set.
        /// </summary>
        public Mesh(List<Vector3D> vertices, List<TriangleData> triangles)
        {
            _uncompressedVertices.Clear();
            foreach (var item in vertices)
                _uncompressedVertices.Add(new Vector3D(item.X, item.Y, item.Z));
            UncompressedTriangles.Clear();
            foreach (var item in triangles)
                UncompressedTriangles.Add(new TriangleData(item.A, item.B, item.C));
            Vertices.Clear();
            foreach (var item in vertices)
                Vertices.Add(new Vector3D(item.X, item.Y, item.Z));
            _triangleDataList.Clear();
            foreach (var item in triangles)
                _triangleDataList.Add(new TriangleData(item.A, item.B, item.C));
            Load();
        }

        private void Load()
        {
            //Copy coords to vertices
            for (int i = 0; i <= _uncompressedVertices.Count - 1; i++)
                _vertices.Add(new Vertex(_uncompressedVertices[i], i));
            //Copy triangles
            foreach (TriangleData t in UncompressedTriangles)
                Triangles.Add(new Triangle3D(_vertices[t.A], _vertices[t.B], _vertices[t.C]));
            //Compute cost
            foreach (Vertex v in _vertices)
                v.ComputeEdgeCost();
            //Build collapse map
            _collapseMap = new int[_vertices.Count];
            // tempOrder maps an original vertex id to its new index: the vertex removed while k
            // vertices remain gets index k - 1, so the first vertex removed gets the highest index
            // and the last gets 0.
            var tempOrder = new int[_vertices.Count];
            while (_vertices.Count > 0)
            {
                Vertex vertex = _vertices[0];
                // Linear scan for the lowest Distance, where a tie keeps the earlier vertex in
                // _vertices; each pass costs O(n), so the whole loop costs O(n²).
                foreach (Vertex v in _vertices)
                    if (v.Distance < vertex.Distance)
                        vertex = v;
                tempOrder[vertex.Id] = _vertices.Count - 1;
                // Stored at the removed vertex's new index but still holding the candidate's
                // original id, or -1 when there is no candidate; the loop below converts it to a
                // new index.
                _collapseMap[_vertices.Count - 1] = vertex.CollapseCandidate == null ? -1 : vertex.CollapseCandidate.Id;
                Collapse(vertex, vertex.CollapseCandidate);
            }
            // Every slot is remapped, including the last one, which belongs to the first vertex
            // removed.
            for (int i = 0; i <= _collapseMap.GetUpperBound(0); i++)
            {
                int vertexNumberToMap = _collapseMap[i];
                // A -1 becomes 0, so Map sends vertices that had no collapse candidate to index 0.
                _collapseMap[i] = vertexNumberToMap == -1 ? 0 : tempOrder[vertexNumberToMap];
            }
            var tempCoords = new List<Vector3D>();
            for (int i = 0; i <= _uncompressedVertices.Count - 1; i++)
                tempCoords.Add(_uncompressedVertices[i]);
            // Moves each coordinate to its new index, reading from the tempCoords copy so no slot
            // is overwritten before it is read.
            for (int i = 0; i <= _uncompressedVertices.Count - 1; i++)
                _uncompressedVertices[tempOrder[i]] = tempCoords[i];
            // Triangle corners are rewritten in place on the TriangleData objects held in
            // UncompressedTriangles.
            foreach (TriangleData t in UncompressedTriangles)
            {
                t.A = tempOrder[t.A];
                t.B = tempOrder[t.B];
                t.C = tempOrder[t.C];
            }
        }

        private int Map(int vertexNumber)
        {
            // The vertex budget is the compression fraction of all vertices, rounded by
            // Convert.ToInt32 to the nearest integer with halves going to even: 0.5 of 7 vertices
            // gives 3.5 and so 4, keeping indices 0 to 3.
            int numVerticesToUse = Convert.ToInt32(_compression * _uncompressedVertices.Count);
            if (numVerticesToUse <= 0) return 0;
            int loopCount = 0;
            // Follows the collapse chain until the index falls inside the budget; for example,
            // with a budget of 4, vertex 6 might map to 5 and then to 2. After 10000 steps the
            // vertex is mapped to 0 instead.
            while (vertexNumber >= numVerticesToUse & loopCount < 10000)
            {
                vertexNumber = _collapseMap[vertexNumber];
                loopCount++;
            }
            if (loopCount >= 10000)
                vertexNumber = 0;
            return vertexNumber;
        }

        public double Compression
        {
            get => _compression;
            set
            {
                // The value is clamped to [0, 1], and assigning the current value again does
                // nothing. Because _compression starts at 0, setting 0 first leaves the lists as
                // the constructor built them.
                var compress = Math.Min(Math.Max(value, 0), 1);
                if (compress != _compression)
                {
                    _compression = compress;
                    var maxVert = 0;
                    _triangleDataList.Clear();
                    foreach (TriangleData t in UncompressedTriangles)
                    {
                        int indexA = Map(t.A);
                        int indexB = Map(t.B);
                        int indexC = Map(t.C);
                        // A triangle whose corners have merged onto two vertices or one has no
                        // area left and is skipped.
                        if (indexA != indexB && indexB != indexC && indexC != indexA)
                        {
                            _triangleDataList.Add(new TriangleData(indexA, indexB, indexC));
                            maxVert = Math.Max(Math.Max(Math.Max(maxVert, indexA), indexB), indexC);
                        }
                    }
                    Vertices.Clear();
                    // Vertices becomes the prefix up to the highest index any kept triangle uses;
                    // if no triangle is kept, maxVert stays 0 and Vertices still receives vertex
                    // 0.
                    for (int i = 0; i <= maxVert; i++)
                        Vertices.Add(_uncompressedVertices[i]);
                }
            }
        }

        /// <summary>
        /// Removes vertex1 from the working graph. When vertex2 is given, it first deletes the
        /// faces shared by both vertices, which would otherwise shrink to a line, and then
        /// redirects vertex1's remaining faces to vertex2. Neighbours are copied beforehand because
        /// their edge costs are recomputed after vertex1 is disposed.
        /// </summary>
        private void Collapse(Vertex vertex1, Vertex vertex2)
        {
            if (vertex2 == null)
            {
                _vertices.Remove(vertex1);
                vertex1.Dispose();
                return;
            }
            int i;
            var tempVertices = new List<Vertex>();
            foreach (Vertex v in vertex1.Neighbors)
                tempVertices.Add(v);
            for (i = vertex1.Faces.Count - 1; i >= 0; i += -1)
            {
                if (vertex1.Faces[i] != null)
                {
                    Triangle3D item = vertex1.Faces[i];
                    if (item.HasVertex(vertex2))
                    {
                        Triangles.Remove(item);
                        item.Dispose();
                    }
                }
            }
            for (i = vertex1.Faces.Count - 1; i >= 0; i += -1)
            {
                if (vertex1.Faces[i] != null)
                    vertex1.Faces[i].ReplaceVertex(vertex1, vertex2);
            }
            _vertices.Remove(vertex1);
            vertex1.Dispose();
            foreach (Vertex v in tempVertices)
                v.ComputeEdgeCost();
        }


        /// <summary>
        /// Reads an ASCII file with a PLY-style header. The line "element vertex N" sets how many
        /// lines after "end_header" are vertices, and each vertex is scaled by 1/10. Every later
        /// line is a face whose first value is its corner count, so only the next three values are
        /// used.
        /// </summary>
        public Mesh(string fileName)
        {
            _uncompressedVertices.Clear();
            UncompressedTriangles.Clear();
            bool flag = false;
            int vertexCounter = 0;
            int vertexCount = 0;
            foreach (string line in File.ReadAllText(fileName).Split(new [] { '\n' }))
            {
                if (!string.IsNullOrEmpty(line.Trim()))
                {
                    string[] values = line.Trim().Split(new [] { ' ' });
                    if (values[0] == "element" && values[1] == "vertex")
                        vertexCount = Convert.ToInt32(values[2]);
                    if (flag)
                    {
                        vertexCounter++;
                        if (vertexCounter <= vertexCount)
                        {
                            _uncompressedVertices.Add(new Vector3D(Helper.ToDouble(values[0]) / 10, Helper.ToDouble(values[1]) / 10, Helper.ToDouble(values[2]) / 10));
                        }
                        else
                        {
                            var tri = new TriangleData(Convert.ToInt32(values[1]), Convert.ToInt32(values[2]), Convert.ToInt32(values[3]));
                            UncompressedTriangles.Add(tri);
                        }
                    }
                    // The flag is set after the data check, so the end_header line itself is never
                    // read as a vertex.
                    if (values[0] == "end_header")
                        flag = true;
                }
            }
            Load();
        }

        /// <summary>
        /// Leaves every list empty and does not run Load.
        /// </summary>
        public Mesh()
        {
        }
    }
}
