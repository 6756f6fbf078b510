using System.Collections.Generic;
using BellaFen.Algebra;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    /// Delaunay triangulation of scan points in scanner-local coordinates. Each point's direction
    /// is projected stereographically from straight down (the tripod's blind spot) onto a plane, so
    /// the whole view around the scanner is triangulated without a seam; points exactly below the
    /// scanner cannot be projected and stay unused. Triangles holds three indices into Points each.
    /// </summary>
    public class Delaunay
    {
        public Vector3D[] Points { get; }
        public int[] Triangles { get; }

        public Delaunay(Vector3D[] points)
        {
            Points = points;
            var indexByCoordinate = new Dictionary<Coordinate, int>();
            for (var i = 0; i < points.Length; i++)
            {
                var direction = points[i].Normalized;
                var denominator = 1 + direction.Z;
                if (denominator < 1e-9) continue;
                var coordinate = new Coordinate(direction.X / denominator, direction.Y / denominator);
                if (!indexByCoordinate.ContainsKey(coordinate)) indexByCoordinate.Add(coordinate, i);
            }

            var triangles = new List<int>();
            if (indexByCoordinate.Count >= 3)
            {
                var builder = new DelaunayTriangulationBuilder();
                builder.SetSites(indexByCoordinate.Keys);
                var result = builder.GetTriangles(new GeometryFactory());
                for (var i = 0; i < result.NumGeometries; i++)
                {
                    var corners = result.GetGeometryN(i).Coordinates;
                    triangles.Add(indexByCoordinate[corners[0]]);
                    triangles.Add(indexByCoordinate[corners[1]]);
                    triangles.Add(indexByCoordinate[corners[2]]);
                }
            }

            Triangles = triangles.ToArray();
        }
    }
}
