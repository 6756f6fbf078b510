using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Polygons
{
    /// <summary>
    /// Polygon helpers for 2D outlines: the winding direction and ear clipping of simple (also
    /// concave) polygons.
    /// </summary>
    public static class Polygon
    {
        public enum PolygonDirection
        {
            CountClockwise,
            Clockwise
        }

        /// <summary>
        /// Cuts a simple polygon into triangles by removing ears, a corner whose triangle holds no
        /// other corner of the polygon. The triangles come back as 3D points with the 2D X and Y in
        /// Y and Z (X = 0), counterclockwise.
        /// </summary>
        public class PolygonEarClipping
        {
            private readonly List<Vector2D> _points = new List<Vector2D>();
            private readonly List<Vector3D[]> _triangles = new List<Vector3D[]>();

            public PolygonEarClipping(IList<Vector2D> polygon, PolygonDirection direction)
            {
                _points.AddRange(polygon);
                // An outline whose last point repeats the first is closed already.
                if (_points.Count > 3 && _points[0] == _points[_points.Count - 1]) _points.RemoveAt(_points.Count - 1);
                if (direction == PolygonDirection.Clockwise) _points.Reverse();
            }

            public void CutEar()
            {
                while (_points.Count > 3)
                {
                    var ear = FindEar();
                    var previous = _points[(ear + _points.Count - 1) % _points.Count];
                    var next = _points[(ear + 1) % _points.Count];
                    if (Cross(previous, _points[ear], next) > 0) AddTriangle(previous, _points[ear], next);
                    _points.RemoveAt(ear);
                }

                if (_points.Count == 3 && Cross(_points[0], _points[1], _points[2]) > 0) AddTriangle(_points[0], _points[1], _points[2]);
                _points.Clear();
            }

            public IEnumerable<Vector3D[]> Triangles()
            {
                return _triangles;
            }

            /// <summary>
            /// The first convex corner with no other point in its triangle; failing that (a
            /// degenerate outline) the first corner that is not reflex, else the first corner.
            /// </summary>
            private int FindEar()
            {
                var fallback = -1;
                for (var i = 0; i < _points.Count; i++)
                {
                    var previous = _points[(i + _points.Count - 1) % _points.Count];
                    var next = _points[(i + 1) % _points.Count];
                    var turn = Cross(previous, _points[i], next);
                    if (turn < 0) continue;
                    if (fallback < 0) fallback = i;
                    if (turn > 0 && !AnyPointInside(previous, _points[i], next)) return i;
                }

                return fallback < 0 ? 0 : fallback;
            }

            private bool AnyPointInside(Vector2D a, Vector2D b, Vector2D c)
            {
                foreach (var p in _points)
                {
                    if (p == a || p == b || p == c) continue;
                    if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0) return true;
                }

                return false;
            }

            private static double Cross(Vector2D a, Vector2D b, Vector2D c)
            {
                return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            }

            private void AddTriangle(Vector2D a, Vector2D b, Vector2D c)
            {
                _triangles.Add(new[] { new Vector3D(0, a.X, a.Y), new Vector3D(0, b.X, b.Y), new Vector3D(0, c.X, c.Y) });
            }
        }
    }
}
