// Stand-in for LibTessDotNet (the C# port of the SGI polygon tessellator, double build), of which
// the project holds only the enums, the callback delegate and the pool interfaces
// (004_BellaFen/src/Geometry/Polygons/LibTessDotNet). Only the members Tesselator calls. The
// winding rule is resolved by a union in the Clipper2 package; the triangles of the
// resulting polygons (with holes) come from NetTopologySuite's PolygonTriangulator.
using System;
using System.Collections.Generic;
using Clipper2Lib;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Polygon;

namespace BellaFen.Geometry.Polygons.LibTessDotNet
{
    public struct Vec3
    {
        public double X, Y, Z;

        public Vec3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct ContourVertex
    {
        public Vec3 Position;

        public ContourVertex(Vec3 position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// Only named by the Pooled interface; this stand-in pools nothing.
    /// </summary>
    public abstract class IPool
    {
    }

    /// <summary>
    /// Add contours, then Tessellate: Polygons gives triangles (three vertex indices each,
    /// counterclockwise), BoundaryContours gives (offset, count) pairs into Vertices, outer
    /// boundaries counterclockwise and holes clockwise. Only polygons of size 3 are made.
    /// </summary>
    public class Tess
    {
        private const int _decimalPrecision = 6;
        private readonly PathsD _contours = new PathsD();
        private readonly GeometryFactory _factory = new GeometryFactory();
        private List<ContourVertex> _vertices;
        private List<int> _elements;
        private Dictionary<Coordinate, int> _vertexIndices;

        public bool NoEmptyPolygons;
        public ContourVertex[] Vertices { get; private set; }
        public int[] Elements { get; private set; }
        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            var path = new PathD(vertices.Length);
            foreach (var v in vertices) path.Add(new PointD(v.Position.X, v.Position.Y));
            _contours.Add(path);
        }

        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize)
        {
            if (windingRule == WindingRule.AbsGeqTwo || elementType == ElementType.ConnectedPolygons) throw new NotSupportedException();
            var clipper = new ClipperD(_decimalPrecision);
            clipper.AddSubject(_contours);
            var tree = new PolyTreeD();
            clipper.Execute(ClipType.Union, (FillRule)(int)windingRule, tree);

            _vertices = new List<ContourVertex>();
            _elements = new List<int>();
            _vertexIndices = new Dictionary<Coordinate, int>();
            ElementCount = 0;
            if (elementType == ElementType.BoundaryContours) AddContours(tree);
            else AddTriangles(tree);
            Vertices = _vertices.ToArray();
            Elements = _elements.ToArray();
        }

        private void AddContours(PolyPathD node)
        {
            for (var i = 0; i < node.Count; i++)
            {
                var child = node[i];
                _elements.Add(_vertices.Count);
                _elements.Add(child.Polygon.Count);
                foreach (var p in child.Polygon) _vertices.Add(new ContourVertex(new Vec3(p.x, p.y, 0)));
                ElementCount++;
                AddContours(child);
            }
        }

        /// <summary>
        /// Each outer boundary with its holes becomes one polygon; islands inside the holes are the
        /// holes' children and are outer boundaries again.
        /// </summary>
        private void AddTriangles(PolyPathD node)
        {
            for (var i = 0; i < node.Count; i++)
            {
                var outer = node[i];
                var holes = new LinearRing[outer.Count];
                for (var h = 0; h < outer.Count; h++) holes[h] = CreateRing(outer[h].Polygon);
                var triangles = PolygonTriangulator.Triangulate(_factory.CreatePolygon(CreateRing(outer.Polygon), holes));
                for (var t = 0; t < triangles.NumGeometries; t++) AddTriangle(triangles.GetGeometryN(t).Coordinates);
                for (var h = 0; h < outer.Count; h++) AddTriangles(outer[h]);
            }
        }

        private LinearRing CreateRing(PathD path)
        {
            var coordinates = new Coordinate[path.Count + 1];
            for (var i = 0; i < path.Count; i++) coordinates[i] = new Coordinate(path[i].x, path[i].y);
            coordinates[path.Count] = coordinates[0];
            return _factory.CreateLinearRing(coordinates);
        }

        private void AddTriangle(Coordinate[] corners)
        {
            var doubleArea = (corners[1].X - corners[0].X) * (corners[2].Y - corners[0].Y) - (corners[1].Y - corners[0].Y) * (corners[2].X - corners[0].X);
            if (NoEmptyPolygons && doubleArea == 0) return;
            var order = doubleArea < 0 ? new[] { 0, 2, 1 } : new[] { 0, 1, 2 };
            foreach (var corner in order)
            {
                if (!_vertexIndices.TryGetValue(corners[corner], out var index))
                {
                    index = _vertices.Count;
                    _vertexIndices.Add(corners[corner], index);
                    _vertices.Add(new ContourVertex(new Vec3(corners[corner].X, corners[corner].Y, 0)));
                }

                _elements.Add(index);
            }

            ElementCount++;
        }
    }
}
