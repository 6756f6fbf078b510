/*
 * Describes a 2D polygon from a list of local vertices, placed by a rotation and a translation.
 * Corner points are the transformed vertices. Edges pair consecutive corners, and midpoints
 * average each edge's ends, so all three sequences share one transform and one order. GetPath
 * returns the transformed vertices without repeating the first one. CommandString packs the
 * placement and the vertex coordinates into one PlacePolygonObject2D command.
 */
using System.Collections;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

#nullable enable

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD {
    public class PolygonObject2DShapeDefinition : ShapeDefinition {
        public readonly List<Vector2D> Vertices;


        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.PolygonObject2D;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;


        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }


        /// <summary>
        /// Stores the given list itself rather than a copy, so later changes to it show up here.
        /// The translation's Z is dropped.
        /// </summary>
        public PolygonObject2DShapeDefinition(int aspect, List<Vector2D> vertices, double rotation, Vector3D translation) {
            Aspect = aspect;
            Vertices = vertices;
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X, translation.Y, 0);
        }


        public PolygonObject2DShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Vertices = new List<Vector2D>();
            // The body's Vertices hold X and Y values alternately and are read in pairs. Six
            // values give 3 vertices, and an odd count drops the last value.
            for (var i = 0; i < body.Vertices.Count / 2; i++)
                Vertices.Add(new Vector2D(Helper.ToDouble(body.Vertices[i * 2].NumericValue), Helper.ToDouble(body.Vertices[i * 2 + 1].NumericValue)));
            Rotation = body.Rotation;
            Translation = body.Translation;
        }


        public override IEnumerable<string> CommandString() {
            // Seven leading values come first, then an X and a Y per vertex, with vertex i at
            // indices 7 + 2i and 8 + 2i. Three vertices give 13 values. Rotation is sent in
            // degrees.
            var values = new double[7 + Vertices.Count * 2];
            values[0] = 0;
            values[1] = Helper.ToDeg(Rotation.X);
            values[2] = Helper.ToDeg(Rotation.Y);
            values[3] = Helper.ToDeg(Rotation.Z);
            values[4] = Translation.X;
            values[5] = Translation.Y;
            values[6] = Translation.Z;
            if (Vertices.Count > 0) {
                for (var i = 0; i <= Vertices.Count - 1; i++) {
                    values[7 + i * 2] = Vertices[i].X;
                    values[8 + i * 2] = Vertices[i].Y;
                }
            }

            yield return CommandString(Aspect, "PlacePolygonObject2D", values);
        }

        public override IEnumerable<Vector3D> GetCornerPoints() {
            var matrix = new Matrix4D(Rotation, Translation);
            foreach (var vertex in Vertices) {
                yield return matrix.Transform(vertex);
            }
        }

        /// <summary>
        /// Consecutive corners joined, the last back to the first.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges() {
            var corners = new List<Vector3D>(GetCornerPoints());
            // With no vertices the loop never runs, so the modulo never divides by zero. A single
            // vertex gives one edge from that corner to itself.
            for (var i = 0; i < corners.Count; i++)
                yield return new Polygon3D(corners[i], corners[(i + 1) % corners.Count]);
        }

        public override IEnumerable<Vector3D> GetMidPoints() {
            foreach (var vertex in GetEdges()) {
                // Each edge has exactly two ends, so this yields one midpoint per corner, in edge
                // order.
                yield return (vertex.Vertices[0] + vertex.Vertices[1]) / 2;
            }

        }

        public override IEnumerable<Vector2D> GetPath(int quality) {
            // Uses the same transform as GetCornerPoints and keeps only X and Y. quality is not
            // used.
            var matrix = new Matrix4D(Rotation, Translation);
            foreach (var vector2D in Vertices) {
                var point = matrix.Transform(vector2D);
                yield return new Vector2D(point.X, point.Y);
            }
        }
        /// <summary>
        /// Reports no triangles, in line with SupportsMeshGeneration being false.
        /// </summary>
        public override int TriangleCount(int quality) { return 0; }
        public override Colliders.Collider GetCollider() { return new PolygonObject2DCollider(this); }
    }
}
