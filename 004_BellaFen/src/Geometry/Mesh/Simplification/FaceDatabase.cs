/*
 * Keeps per-vertex adjacency for a triangle mesh: for each vertex, the faces that use it and the
 * edges that touch it, plus a running face count. Add records a triangle under its three corners
 * and its three edges. Remove undoes that, and drops an edge only once no remaining face spans it.
 * A list that becomes empty is set back to null, and the queries then return shared static empty
 * lists. Vertex records are structs held in one array, so lists are created and cleared through
 * the array element itself.
 */
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Triangles;
using UnityEngine;

namespace BellaFen.Geometry.Mesh.Simplification
{
    public class FaceDatabase
    {
        /// <summary>
        /// Per-vertex record: Quad starts as the default value, and Faces and Edges stay null until
        /// a face first touches the vertex.
        /// </summary>
        internal struct VertexInfo
        {
            public Vector3D Vector;
            public Vector2D Uv;
            public Color32 Color;

            public Quality Quad;

            public List<TriangleData> Faces;
            public List<Edge> Edges;

            public VertexInfo(Vector3D vector, Vector2D uv, Color32 color)
            {
                Vector = vector;
                Uv = uv;
                Color = color;

                Quad = default;

                Faces = null;
                Edges = null;
            }
        }

        private static readonly List<TriangleData> EmptyTriangles = new List<TriangleData>();
        private static readonly List<Edge> EmptyEdges = new List<Edge>();

        private readonly VertexInfo[] _vertexInfos;
        public int VertexCount => _vertexInfos.Length;
        public int FaceCount { get; private set; }

        internal FaceDatabase(VertexInfo[] infos)
        {
            _vertexInfos = infos;
        }

        /// <summary>
        /// Returns a copy of the struct, but the Faces and Edges lists in that copy are the same
        /// objects the database keeps updating.
        /// </summary>
        internal VertexInfo GetVertex(int index)
        {
            return _vertexInfos[index];
        }

        internal void SetVertex(int index, VertexInfo value)
        {
            _vertexInfos[index] = value;
        }

        public void Add(TriangleData f)
        {
            // The count rises even when the face is already listed, although the Contains checks
            // below keep a single entry per face and per edge.
            FaceCount++;

            AddFaceIndex(f, f.A);
            AddFaceIndex(f, f.B);
            AddFaceIndex(f, f.C);

            AddEdge(new Edge(f.A, f.B));
            AddEdge(new Edge(f.B, f.C));
            AddEdge(new Edge(f.C, f.A));
        }

        private void AddEdge(Edge edge)
        {
            AddEdge(edge.Start, edge);
            AddEdge(edge.End, edge);
        }

        private void AddEdge(int index, Edge edge)
        {
            var edges = _vertexInfos[index].Edges;
            if (edges == null)
            {
                edges = new List<Edge> { edge };
                _vertexInfos[index].Edges = edges;
            }
            else
            {
                if (edges.Contains(edge) == false)
                {
                    edges.Add(edge);
                }
            }
        }

        private void AddFaceIndex(TriangleData f, int faceVertexIndex)
        {
            var faces = _vertexInfos[faceVertexIndex].Faces;
            if (faces == null)
            {
                faces = new List<TriangleData> { f };
                _vertexInfos[faceVertexIndex].Faces = faces;
            }
            else
            {
                if (faces.Contains(f) == false)
                {
                    faces.Add(f);
                }
            }
        }

        public void Remove(TriangleData f)
        {
            FaceCount--;

            RemoveFaceIndex(f, f.A);
            RemoveFaceIndex(f, f.B);
            RemoveFaceIndex(f, f.C);

            RemoveEdge(new Edge(f.A, f.B));
            RemoveEdge(new Edge(f.B, f.C));
            RemoveEdge(new Edge(f.C, f.A));
        }

        private void RemoveEdge(Edge edge)
        {
            // This runs after the face lists were updated, so the face being removed no longer
            // counts; if it were still listed, a count of zero could never be reached and the edge
            // would stay.
            var facesAlongEdge = CountFacesAlongEdge(edge);
            if (facesAlongEdge != 0) return;

            RemoveEdgeIndex(edge.Start, edge);
            RemoveEdgeIndex(edge.End, edge);
        }

        private void RemoveEdgeIndex(int index, Edge edge)
        {
            var edges = _vertexInfos[index].Edges;
            var result = edges.Remove(edge);
            // Add lists every edge at both of its ends, so a missing entry means the edge lists no
            // longer match the faces.
            if (result == false) throw new System.InvalidOperationException();

            if (edges.Count == 0)
            {
                _vertexInfos[index].Edges = null;
            }
        }

        private void RemoveFaceIndex(TriangleData f, int faceVertexIndex)
        {
            var faces = _vertexInfos[faceVertexIndex].Faces;
            // Unlike edge removal, a vertex without a face list is skipped quietly.
            if (faces == null) return;

            faces.Remove(f);
            if (faces.Count == 0)
            {
                _vertexInfos[faceVertexIndex].Faces = null;
            }
        }

        public List<TriangleData> GetFacesAtVertex(int v)
        {
            // The empty list is one static instance shared by every database, so anything added to
            // it would show up for all vertices.
            return _vertexInfos[v].Faces ?? EmptyTriangles;
        }

        /// <summary>
        /// Counts the faces at Start that also have End as a corner; with faces (0,1,2) and
        /// (0,2,3), edge 0–2 gives 2 and edge 0–1 gives 1.
        /// </summary>
        public int CountFacesAlongEdge(Edge e)
        {
            var facesAtVertex = GetFacesAtVertex(e.Start);
            return facesAtVertex.Count(face => face.A == e.End || face.B == e.End || face.C == e.End);
        }

        public List<Edge> GetAdjacentEdges(int v)
        {
            return _vertexInfos[v].Edges ?? EmptyEdges;
        }
    }
}
