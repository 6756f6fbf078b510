/*
 * Describes a solid with two parallel rectangular faces: one at local x = 0 sized Length1 by
 * Length2, and one at x = Length5 sized Length3 by Length4. Rotation and Translation place the
 * local frame in the world. Corner points, edges, midpoints, handles and the mesh are all derived
 * on demand from these five lengths and the pose, so nothing is cached and changes to Rotation or
 * Translation show up on the next call. Circles, paths and a centre are not supported and throw.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System.Collections.Generic;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class TruncatedRectangularPrismShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Length1 and Length3 are extents along local Y, Length2 and Length4 along local Z, and
        /// Length5 is the distance along local X between the two faces.
        /// </summary>
        public readonly double Length1, Length2, Length3, Length4, Length5;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.TruncatedRectangularPrism;

        public override bool SupportsCircles => false;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Sets only aspect, lengths and pose; Visible, Color, Name and Path keep their inherited
        /// defaults.
        /// </summary>
        public TruncatedRectangularPrismShapeDefinition(int aspect, double length1, double length2, double length3, double length4, double length5, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Length4 = length4;
            Length5 = length5;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies display data (visibility, colour, name, path) as well as geometry from the body.
        /// </summary>
        public TruncatedRectangularPrismShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;
            Length4 = body.Length4;
            Length5 = body.Length5;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider() => new TruncatedRectangularPrismCollider(this);

        /// <summary>
        /// Throws to match SupportsCircles being false.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Yields the 12 edges: four around the x = 0 face (0-1, 0-2, 2-3, 3-1), four around the x
        /// = Length5 face (5-4, 5-7, 6-4, 6-7) and four joining matching corners (0-4, 5-1, 2-6,
        /// 7-3). Indices follow the private GetCornerPoints order.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            Vector3D point0, point1, point2, point3, point4, point5, point6, point7;
            GetCornerPoints(out point0, out point1, out point2, out point3, out point4, out point5, out point6, out point7);
            yield return new Polygon3D(new[] { point0, point1 });
            yield return new Polygon3D(new[] { point0, point2 });
            yield return new Polygon3D(new[] { point0, point4 });
            yield return new Polygon3D(new[] { point5, point4 });
            yield return new Polygon3D(new[] { point5, point7 });
            yield return new Polygon3D(new[] { point5, point1 });
            yield return new Polygon3D(new[] { point2, point6 });
            yield return new Polygon3D(new[] { point2, point3 });
            yield return new Polygon3D(new[] { point6, point4 });
            yield return new Polygon3D(new[] { point6, point7 });
            yield return new Polygon3D(new[] { point7, point3 });
            yield return new Polygon3D(new[] { point3, point1 });
        }

        /// <summary>
        /// Has no angular handles, so this yields an empty sequence.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// Yields five handles, each with a 0 to +∞ range. The Length5 handle sits at the origin
        /// with the body's rotation. The other four turn the rotation by a fixed 90° about local Y
        /// (for Z lengths) or −90° about local Z (for Y lengths). Each is placed halfway along its
        /// edge from the centre of its face, at x = 0 for Length2 and Length1 and at x = Length5
        /// for Length4 and Length3.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            var rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length5, string.Empty, Rotation, Translation);
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length2, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0.0, Helper.ToRad(90.0), 0.0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0.0, 0.0, Length2 / 2)));
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length1, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0.0, 0.0, -Helper.ToRad(90.0)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0.0, Length1 / 2, 0.0)));
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length4, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0.0, Helper.ToRad(90.0), 0.0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length5, 0.0, Length4 / 2)));
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length3, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0.0, 0.0, -Helper.ToRad(90.0)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length5, Length3 / 2, 0.0)));
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Vector3D point1, point2, point3, point4, point5, point6, point7, point8;
            GetCornerPoints(out point1, out point2, out point3, out point4, out point5, out point6, out point7, out point8);
            yield return point1;
            yield return point2;
            yield return point3;
            yield return point4;
            yield return point5;
            yield return point6;
            yield return point7;
            yield return point8;
        }

        /// <summary>
        /// Corners 1–4 lie on the x = 0 face and corners 5–8 on the x = Length5 face. Within each
        /// face the order is (−Y, −Z), (−Y, +Z), (+Y, −Z), (+Y, +Z). With lengths 2, 4, 1, 2, 3 and
        /// an identity pose, point1 is (0, −1, −2) and point8 is (3, 0.5, 1).
        /// </summary>
        private void GetCornerPoints(out Vector3D point1, out Vector3D point2, out Vector3D point3, out Vector3D point4, out Vector3D point5, out Vector3D point6, out Vector3D point7, out Vector3D point8)
        {
            var matrix = new Matrix4D(Rotation, Translation);
            point1 = matrix.Transform(new Vector3D(0f, -Length1 / 2.0, -Length2 / 2.0));
            point2 = matrix.Transform(new Vector3D(0f, -Length1 / 2.0, Length2 / 2.0));
            point3 = matrix.Transform(new Vector3D(0f, Length1 / 2.0, -Length2 / 2.0));
            point4 = matrix.Transform(new Vector3D(0f, Length1 / 2.0, Length2 / 2.0));
            point5 = matrix.Transform(new Vector3D(Length5, -Length3 / 2.0, -Length4 / 2.0));
            point6 = matrix.Transform(new Vector3D(Length5, -Length3 / 2.0, Length4 / 2.0));
            point7 = matrix.Transform(new Vector3D(Length5, Length3 / 2.0, -Length4 / 2.0));
            point8 = matrix.Transform(new Vector3D(Length5, Length3 / 2.0, Length4 / 2.0));
        }

        /// <summary>
        /// Yields one midpoint per edge, 12 in total, in the order of GetEdges.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (Polygon3D edge in GetEdges())
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2.0;
        }

        /// <summary>
        /// quality is passed through, but the shape is always built from flat faces.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceTruncatedRectangularPrism(Length1, Length2, Length3, Length4, Length5, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Builds 24 vertices, four per face, so each face carries its own normal instead of
        /// sharing corners. Each face gets two triangles, 12 in total, which matches TriangleCount.
        /// Normals are given in the local frame together with the matrix. The vertex indices in
        /// each TrianglesAdd call depend on the exact order of the VerticesAdd calls above them, so
        /// reordering vertices breaks the triangles.
        /// </summary>
        public static PseudoMesh PlaceTruncatedRectangularPrism(double l1, double l2, double l3, double l4, double l5, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            var matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var mesh = new PseudoMesh();
            // Face 1
            mesh.VerticesAdd(new Vector3D(0.0, l1 / 2.0, -l2 / 2.0), new Vector3D(-1.0, 0.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, -l1 / 2.0, -l2 / 2.0), new Vector3D(-1.0, 0.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, -l1 / 2.0, l2 / 2.0), new Vector3D(-1.0, 0.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, l1 / 2.0, l2 / 2.0), new Vector3D(-1.0, 0.0, 0.0), matrix);
            mesh.TrianglesAdd(0, 1, 2);
            mesh.TrianglesAdd(2, 3, 0);
            // Face 2
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2.0, -l4 / 2.0), new Vector3D(1.0, 0.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2.0, -l4 / 2.0), new Vector3D(1.0, 0.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2.0, l4 / 2.0), new Vector3D(1.0, 0.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2.0, l4 / 2.0), new Vector3D(1.0, 0.0, 0.0), matrix);
            mesh.TrianglesAdd(4, 5, 6);
            mesh.TrianglesAdd(4, 6, 7);
            // Face 3
            mesh.VerticesAdd(new Vector3D(0.0, -l1 / 2.0, -l2 / 2.0), new Vector3D(0.0, 0.0, -1.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, l1 / 2.0, -l2 / 2.0), new Vector3D(0.0, 0.0, -1.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2.0, -l4 / 2.0), new Vector3D(0.0, 0.0, -1.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2.0, -l4 / 2.0), new Vector3D(0.0, 0.0, -1.0), matrix);
            mesh.TrianglesAdd(8, 9, 11);
            mesh.TrianglesAdd(9, 10, 11);
            // Face 4
            mesh.VerticesAdd(new Vector3D(0.0, l1 / 2.0, l2 / 2.0), new Vector3D(0.0, 0.0, 1.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, -l1 / 2.0, l2 / 2.0), new Vector3D(0.0, 0.0, 1.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2.0, l4 / 2.0), new Vector3D(0.0, 0.0, 1.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2.0, l4 / 2.0), new Vector3D(0.0, 0.0, 1.0), matrix);
            mesh.TrianglesAdd(12, 13, 15);
            mesh.TrianglesAdd(13, 14, 15);
            // Face 5
            mesh.VerticesAdd(new Vector3D(0.0, -l1 / 2.0, -l2 / 2.0), new Vector3D(0.0, -1.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2.0, -l4 / 2.0), new Vector3D(0.0, -1.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2.0, l4 / 2.0), new Vector3D(0.0, -1.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, -l1 / 2.0, l2 / 2.0), new Vector3D(0.0, -1.0, 0.0), matrix);
            mesh.TrianglesAdd(16, 17, 19);
            mesh.TrianglesAdd(17, 18, 19);
            // Face 6
            mesh.VerticesAdd(new Vector3D(0.0, l1 / 2.0, l2 / 2.0), new Vector3D(0.0, 1.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2.0, l4 / 2.0), new Vector3D(0.0, 1.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2.0, -l4 / 2.0), new Vector3D(0.0, 1.0, 0.0), matrix);
            mesh.VerticesAdd(new Vector3D(0.0, l1 / 2.0, -l2 / 2.0), new Vector3D(0.0, 1.0, 0.0), matrix);
            mesh.TrianglesAdd(20, 21, 22);
            mesh.TrianglesAdd(20, 22, 23);
            // Color32 channels from 0 to 255 are scaled to the 0 to 1 range of Unity's Color, so
            // 255 becomes 1.0 and 128 about 0.502. One colour is added per vertex, so all 24 share
            // it. With a null colour, no colours are added.
            if (color != null)
            {
                var finalColor = new Color(color.Value.r / 255f, color.Value.g / 255f, color.Value.b / 255f, color.Value.a / 255f);
                for (int y = 0, n = mesh.GetVertices().Count; y < n; y++)
                    mesh.AddColor(finalColor);
            }
            return mesh;
        }

        /// <summary>
        /// Emits eleven values: the five lengths, the rotation converted from radians to degrees,
        /// then the translation. They are formatted by the inherited CommandString helper under the
        /// name PlaceTruncatedRectangularPrism.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            var p = new double[] { Length1, Length2, Length3, Length4, Length5, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z };
            yield return CommandString(Aspect, "PlaceTruncatedRectangularPrism", p);
        }

        /// <summary>
        /// Fixed at 12 (six faces × two triangles) whatever the quality.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 12;
        }
    }
}
