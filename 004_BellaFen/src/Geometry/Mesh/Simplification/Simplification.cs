/*
 * Holds a mesh's faces in a FaceDatabase and keeps a quadric for each vertex, built from face
 * planes and boundary planes. It also keeps one queued cost per edge, and _costs and _queue must
 * always change together. The constructor costs every edge once. Simplify repeatedly takes the
 * cheapest edge and collapses it, and each collapse removes the dropped vertex's edges from the
 * queue and costs the kept vertex's edges again. ToMesh then writes out only the vertices that
 * still have faces, renumbered densely, along with the surviving triangles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Triangles;
using UnityEngine;

namespace BellaFen.Geometry.Mesh.Simplification
{
    /// <summary>
    /// Quadric-error edge collapse (Garland and Heckbert): every vertex sums the quadrics of the
    /// planes of its faces, plus heavily weighted planes across boundary edges that hold the
    /// outline in place; the edge whose merged vertex has the smallest error collapses first.
    /// Simplify keeps the given fraction of the faces the mesh started with and may be called
    /// again with a smaller fraction.
    /// </summary>
    public class Simplification
    {
        /// <summary>
        /// Scales each boundary plane's quadric, so moving a vertex off the outline costs a
        /// thousand times as much as the same distance off a face plane.
        /// </summary>
        private const double _boundaryWeight = 1000;
        private readonly FaceDatabase _faces;
        private readonly bool _hasUvs;
        private readonly bool _hasColors;
        private readonly int _initialFaceCount;
        /// <summary>
        /// Tuples compare by cost, then Start, then End, so Min is the cheapest edge and equal
        /// costs still give distinct entries; each entry must match _costs exactly for Remove to
        /// find it.
        /// </summary>
        private readonly SortedSet<(double Cost, int Start, int End)> _queue = new SortedSet<(double Cost, int Start, int End)>();
        /// <summary>
        /// Holds the cost and target last computed for each queued edge; RemoveCost needs the
        /// stored cost to locate the matching queue entry.
        /// </summary>
        private readonly Dictionary<Edge, (double Cost, Vector3D Target)> _costs = new Dictionary<Edge, (double Cost, Vector3D Target)>();

        public Simplification(IList<Vector3D> vertices, IList<Vector2D> uvs, IList<Color32> colors, IEnumerable<TriangleData> triangles)
        {
            // UVs and colours count as present only when the list is non-empty, and then it needs
            // an entry for every vertex.
            _hasUvs = uvs != null && uvs.Count > 0;
            _hasColors = colors != null && colors.Count > 0;
            var infos = new FaceDatabase.VertexInfo[vertices.Count];
            for (var i = 0; i < infos.Length; i++)
            {
                infos[i] = new FaceDatabase.VertexInfo(vertices[i], _hasUvs ? uvs[i] : default, _hasColors ? colors[i] : default);
            }

            _faces = new FaceDatabase(infos);
            // The list is materialised so both passes below see the same valid faces.
            var faces = triangles.Where(t => t.IsValid).ToList();
            foreach (var f in faces)
            {
                _faces.Add(f);
                var quality = new Quality(Plane.FromTriangle(vertices[f.A], vertices[f.B], vertices[f.C]));
                AddQuality(f.A, quality);
                AddQuality(f.B, quality);
                AddQuality(f.C, quality);
            }

            // This runs as a second pass because CountFacesAlongEdge can tell a boundary edge only
            // once every face has been added.
            foreach (var f in faces)
            {
                var normal = ((vertices[f.B] - vertices[f.A]) * (vertices[f.C] - vertices[f.A])).Normalized;
                AddBoundaryQuality(vertices, normal, f.A, f.B);
                AddBoundaryQuality(vertices, normal, f.B, f.C);
                AddBoundaryQuality(vertices, normal, f.C, f.A);
            }

            // Taken after all faces are in, so every fraction passed to Simplify is measured
            // against this same count.
            _initialFaceCount = _faces.FaceCount;
            for (var v = 0; v < _faces.VertexCount; v++)
            {
                // Only edges whose Start is v are costed here, so an edge listed at both of its
                // ends is costed once.
                foreach (var edge in _faces.GetAdjacentEdges(v).Where(e => e.Start == v).ToList()) UpdateCost(edge);
            }
        }

        public void Simplify(double targetQuality)
        {
            // For example, 1000 faces at 0.25 gives a target of 250; a collapse usually removes
            // two faces, so the result can end one below the target.
            var targetFaceCount = (int)Math.Round(_initialFaceCount * targetQuality);
            while (_faces.FaceCount > targetFaceCount && _queue.Count > 0)
            {
                var cheapest = _queue.Min;
                var edge = new Edge(cheapest.Start, cheapest.End);
                var target = _costs[edge].Target;
                // Removing the cost before collapsing means a refused edge leaves the queue, so
                // the loop cannot pick it again forever.
                RemoveCost(edge);
                Collapse(edge, target);
            }
        }

        public void ToMesh(Action<Vector3D> vertex, Action<Vector2D> uv, Action<Color32> color, Action<TriangleData> triangle)
        {
            var newIndices = new int[_faces.VertexCount];
            var count = 0;
            for (var v = 0; v < _faces.VertexCount; v++)
            {
                // Vertices left without faces are skipped; with vertex 1 unused among 0 to 3, the
                // mapping is 0 to 0, 2 to 1 and 3 to 2.
                if (_faces.GetFacesAtVertex(v).Count == 0) continue;
                newIndices[v] = count++;
                var info = _faces.GetVertex(v);
                vertex(info.Vector);
                if (_hasUvs) uv(info.Uv);
                if (_hasColors) color(info.Color);
            }

            // Each face is listed at all three of its corners, so the set writes each one once.
            var written = new HashSet<TriangleData>();
            for (var v = 0; v < _faces.VertexCount; v++)
            {
                foreach (var f in _faces.GetFacesAtVertex(v))
                {
                    if (written.Add(f)) triangle(new TriangleData(newIndices[f.A], newIndices[f.B], newIndices[f.C]));
                }
            }
        }

        private void AddQuality(int index, Quality quality)
        {
            var info = _faces.GetVertex(index);
            info.Quad = info.Quad + quality;
            _faces.SetVertex(index, info);
        }

        /// <summary>
        /// An edge with one face gets the plane through it perpendicular to that face.
        /// </summary>
        private void AddBoundaryQuality(IList<Vector3D> vertices, Vector3D faceNormal, int a, int b)
        {
            // Only edges with exactly one face get a plane; shared edges and edges with more than
            // two faces are skipped.
            if (_faces.CountFacesAlongEdge(new Edge(a, b)) != 1) return;
            var normal = ((vertices[b] - vertices[a]) * faceNormal).Normalized;
            // The plane contains the edge and the face normal, and its offset -n·a makes it pass
            // through vertex a.
            var quality = new Quality(normal.X, normal.Y, normal.Z, -Vector3D.Dot(normal, vertices[a])) * _boundaryWeight;
            AddQuality(a, quality);
            AddQuality(b, quality);
        }

        /// <summary>
        /// The merged vertex goes to the quadric's optimum or, where that cannot be solved, to the
        /// best of both ends and the middle.
        /// </summary>
        private void UpdateCost(Edge edge)
        {
            // Drops the old queue entry first, so no stale cost stays in the queue.
            RemoveCost(edge);
            var quality = _faces.GetVertex(edge.Start).Quad + _faces.GetVertex(edge.End).Quad;
            var start = _faces.GetVertex(edge.Start).Vector;
            var end = _faces.GetVertex(edge.End).Vector;
            var candidates = new List<Vector3D> { start, end, (start + end) / 2 };
            var optimum = quality.MinError();
            // A zero result is treated as unsolvable, so only the two endpoints and the midpoint
            // compete.
            if (optimum != Vector3D.Zero) candidates.Insert(0, optimum);
            // quality * p is the error at p; OrderBy is stable, so ties go to the optimum and then
            // to start.
            var target = candidates.OrderBy(p => quality * p).First();
            var cost = quality * target;
            _costs[edge] = (cost, target);
            _queue.Add((cost, edge.Start, edge.End));
        }

        private void RemoveCost(Edge edge)
        {
            if (!_costs.TryGetValue(edge, out var cost)) return;
            _queue.Remove((cost.Cost, edge.Start, edge.End));
            _costs.Remove(edge);
        }

        /// <summary>
        /// Merges End into Start at target, unless a face around them would turn over; such an
        /// edge stays out of the queue until a change next to it computes its cost again.
        /// </summary>
        private void Collapse(Edge edge, Vector3D target)
        {
            int keep = edge.Start, drop = edge.End;
            var aroundBoth = _faces.GetFacesAtVertex(keep).Concat(_faces.GetFacesAtVertex(drop)).ToList();
            // Faces that hold both ends disappear in the collapse, so only the remaining faces are
            // checked for flipping.
            if (aroundBoth.Any(f => !(f.Contains(keep) && f.Contains(drop)) && TurnsOver(f, keep, drop, target))) return;

            var kept = _faces.GetVertex(keep);
            var dropped = _faces.GetVertex(drop);
            // UV and colour come from whichever end lies nearer the target.
            if (target.DistanceTo(dropped.Vector) < target.DistanceTo(kept.Vector))
            {
                kept.Uv = dropped.Uv;
                kept.Color = dropped.Color;
            }

            kept.Vector = target;
            // Summing the quadrics lets later costs still account for the planes of both merged
            // vertices.
            kept.Quad = kept.Quad + dropped.Quad;
            _faces.SetVertex(keep, kept);

            // The dropped vertex's edges leave the queue before the faces change, so none of them
            // can be chosen later.
            foreach (var e in _faces.GetAdjacentEdges(drop).ToList()) RemoveCost(e);
            foreach (var f in _faces.GetFacesAtVertex(drop).ToList())
            {
                _faces.Remove(f);
                // A face that holds both ends would degenerate, so it is removed and not re-added;
                // the other faces get keep in place of drop.
                if (f.Contains(keep)) continue;
                _faces.Add(new TriangleData(f.A == drop ? keep : f.A, f.B == drop ? keep : f.B, f.C == drop ? keep : f.C));
            }

            // Keep's position and quadric have changed, so all of its edges, old and new, are
            // costed again.
            foreach (var e in _faces.GetAdjacentEdges(keep).ToList()) UpdateCost(e);
        }

        private bool TurnsOver(TriangleData f, int keep, int drop, Vector3D target)
        {
            Func<int, Vector3D> before = i => _faces.GetVertex(i).Vector;
            Func<int, Vector3D> after = i => i == keep || i == drop ? target : before(i);
            var normalBefore = (before(f.B) - before(f.A)) * (before(f.C) - before(f.A));
            var normalAfter = (after(f.B) - after(f.A)) * (after(f.C) - after(f.A));
            // A face with zero area before the move cannot flip; a non-positive dot product means
            // the normal reversed or vanished.
            return normalBefore.Magnitude > 0 && Vector3D.Dot(normalBefore, normalAfter) <= 0;
        }
    }
}
