/*
 * Describes a solid that joins a Length1 by Length2 rectangle in the local plane x = 0 to a circle
 * of diameter Diameter at x = Length3, placed in the world by Rotation (radians) and Translation.
 * One private routine computes eight local points: the four rectangle corners and the four
 * axis-extreme points of the circle. Edges, corner points and midpoints are all derived from those
 * points, so they stay consistent with each other. Handles, the circle and the collider read the
 * same fields, while the mesh comes from a static builder that also covers an eccentric variant.
 * CommandString writes the parameters back out as a PlaceTransitionElement command with rotations
 * in degrees.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions {
   
   public class TransitionElementShapeDefinition : ShapeDefinition {

      /// <summary>
      /// Full circle diameter at the x = Length3 end; the circle radius used throughout is Diameter
      /// / 2.
      /// </summary>
      public readonly double Diameter;
      /// <summary>
      /// Rectangle extent along local y, centred on the origin, so its corners sit at y = ±Length1
      /// / 2.
      /// </summary>
      public readonly double Length1;
      /// <summary>
      /// Rectangle extent along local z, centred on the origin, so its corners sit at z = ±Length2
      /// / 2.
      /// </summary>
      public readonly double Length2;
      /// <summary>
      /// Distance along local x from the rectangle plane to the circle plane.
      /// </summary>
      public readonly double Length3;

      /// <summary>
      /// Sealed, so the assignments in both constructors cannot reach an override in a derived
      /// class.
      /// </summary>
      public sealed override Vector3D Rotation { get; set; }
      public sealed override Vector3D Translation { get; set; }

      public override Dimension Dimension => Dimension.ThreeD;
      public override ShapeType ShapeType => ShapeType.TransitionElement;
      public override bool SupportsCircles => true;
      public override bool SupportsEdges => true;
      public override bool SupportsHandles => true;
      public override bool SupportsCornerPoints => true;
      public override bool SupportsMidPoints => true;
      public override bool SupportsMeshGeneration => true;
      public override bool SupportsBounds => true;
      /// <summary>
      /// No center point is offered for this shape, unlike the other features listed above, which
      /// are all supported.
      /// </summary>
      public override bool SupportsCenter => false;

      /// <summary>
      /// Leaves Visible, Color, Name and Path unset, so they keep whatever the base class starts
      /// with; only the body constructor copies them.
      /// </summary>
      public TransitionElementShapeDefinition(int aspect, double diameter, double length1, double length2, double length3, Vector3D rotation, Vector3D translation) {
         Aspect = aspect;
         Diameter = diameter;
         Length1 = length1;
         Length2 = length2;
         Length3 = length3;
         Rotation = rotation;
         Translation = translation;
      }

      /// <summary>
      /// The body's Diameter1 becomes Diameter; the other geometric values map across one to one.
      /// </summary>
      public TransitionElementShapeDefinition(BellaFen.Geometry.Solids.Body body) {
         Visible = body.Visible;
         Color = body.Color;
         Name = body.Name;
         Path = body.Path;
         Aspect = body.Aspect;
         Diameter = body.Diameter1;
         Length1 = body.Length1;
         Length2 = body.Length2;
         Length3 = body.Length3;
         Rotation = body.Rotation;
         Translation = body.Translation;
      }

      public override Collider GetCollider() { return new TransitionElementCollider(this); }

      /// <summary>
      /// Yields at most one circle, the one at the far end of the solid; the rectangle end has no
      /// circle.
      /// </summary>
      public override IEnumerable<Circle3D> GetCircles() {
         var normal = new Vector3D(1, 0, 0);
         // Zero translation, so transforming (1,0,0) gives only the rotated local x direction,
         // which serves both as the circle normal and as the axis for the Length3 offset.
         var tMatrix = new Matrix4D(Rotation, new Vector3D());
         normal = tMatrix.Transform(normal);
         // Circles narrower than 0.001 are skipped, so a zero-diameter element yields nothing.
         if (Diameter >= 0.001)
            yield return new Circle3D(Translation + Length3 * normal, normal, Diameter / 2);
      }

      /// <summary>
      /// Yields 12 segments: the four rectangle sides, plus two segments for each rectangle side,
      /// running from that side's two corners to the circle point on the same side. For example, p1
      /// and p2 (both at y = -Length1/2) run to p5 at y = -r.
      /// </summary>
      public override IEnumerable<Polygon3D> GetEdges() {
         GetCornerPoints(out var p1, out var p2, out var p3, out var p4, out var p5, out var p6, out var p7, out var p8);
         yield return new Polygon3D(new[] { p1, p2 });
         yield return new Polygon3D(new[] { p1, p3 });
         yield return new Polygon3D(new[] { p1, p5 });
         yield return new Polygon3D(new[] { p2, p4 });
         yield return new Polygon3D(new[] { p3, p4 });
         yield return new Polygon3D(new[] { p2, p5 });
         yield return new Polygon3D(new[] { p3, p7 });
         yield return new Polygon3D(new[] { p1, p7 });
         yield return new Polygon3D(new[] { p3, p6 });
         yield return new Polygon3D(new[] { p4, p6 });
         yield return new Polygon3D(new[] { p2, p8 });
         yield return new Polygon3D(new[] { p4, p8 });
      }

      /// <summary>
      /// This shape has no angular handles, so the sequence is always empty.
      /// </summary>
      public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
         yield break;
      }

      /// <summary>
      /// matrix positions the handles in the world, while rotationMatrix only orients them, so an
      /// extra 90° turn can be composed onto the shape's rotation before Angles() reads the result
      /// back.
      /// </summary>
      public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
         var matrix = new Matrix4D(Rotation, Translation);
         var rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);
         // Diameter handle: the shape rotation is composed with 90° about Z, and the handle sits
         // at corner p5, local (Length3, -Diameter/2, 0).
         yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length3, -Diameter / 2, 0)));
         // Length3 handle: uses the shape's own rotation and sits at the origin, the centre of the
         // rectangle.
         yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length3, string.Empty, Rotation, Translation);
         // Length2 handle: turned 90° about Y and placed at the midpoint of the rectangle's +z
         // side.
         yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length2, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, Length2 / 2)));
         // Length1 handle: turned -90° about Z and placed at the midpoint of the rectangle's +y
         // side.
         yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, Length1 / 2, 0)));
      }

      /// <summary>
      /// Yields the eight points in the order p1 to p8 from the private overload below.
      /// </summary>
      public override IEnumerable<Vector3D> GetCornerPoints() {
         GetCornerPoints(out var _1, out var _2, out var _3, out var _4, out var _5, out var _6, out var _7, out var _8);
         yield return _1;
         yield return _2;
         yield return _3;
         yield return _4;
         yield return _5;
         yield return _6;
         yield return _7;
         yield return _8;
      }

      /// <summary>
      /// p1 to p4 are the rectangle corners at x = 0, and p5 to p8 lie on the circle at x =
      /// Length3. For example, with Length1 = 200, Length2 = 150 and Diameter = 100, the local
      /// points are p1 = (0,-100,-75) and p5 = (300,-50,0), both then moved by Rotation and
      /// Translation.
      /// </summary>
      private void GetCornerPoints(out Vector3D _1, out Vector3D _2, out Vector3D _3, out Vector3D _4, out Vector3D _5, out Vector3D _6, out Vector3D _7, out Vector3D _8) {
         var matrix = new Matrix4D(Rotation, Translation);
         _1 = matrix.Transform(new Vector3D(0, -Length1 / 2, -Length2 / 2));
         _2 = matrix.Transform(new Vector3D(0, -Length1 / 2, Length2 / 2));
         _3 = matrix.Transform(new Vector3D(0, Length1 / 2, -Length2 / 2));
         _4 = matrix.Transform(new Vector3D(0, Length1 / 2, Length2 / 2));
         // p5/p6 are the circle's -y/+y extremes and p7/p8 its -z/+z extremes.
         var r = Diameter / 2;
         _5 = matrix.Transform(new Vector3D(Length3, -r, 0));
         _6 = matrix.Transform(new Vector3D(Length3, r, 0));
         _7 = matrix.Transform(new Vector3D(Length3, 0, -r));
         _8 = matrix.Transform(new Vector3D(Length3, 0, r));
      }

      /// <summary>
      /// One midpoint per edge, 12 in all; each Polygon3D from GetEdges has exactly two vertices.
      /// For example, edge p1–p2 gives the transformed local point (0, -Length1/2, 0).
      /// </summary>
      public override IEnumerable<Vector3D> GetMidPoints() {
         foreach (var edge in GetEdges())
            yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
      }

      /// <summary>
      /// Rotation components are passed in radians; quality travels through as the builder's edges
      /// argument.
      /// </summary>
      public override PseudoMesh GetMesh(int quality) {
         return PlaceTransitionElement(Diameter, Length1, Length2, Length3, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
      }

      /// <summary>
      /// The centred case: no tilt (a1 = a2 = 0) and no circle offset (l4 = l5 = 0).
      /// </summary>
      public static PseudoMesh PlaceTransitionElement(double d1, double l1, double l2, double l3, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color) {
         return PlaceEccentricTransitionElement(0, 0, d1, l1, l2, l3, 0, 0, rx, ry, rz, tx, ty, tz, edges, color);
      }

      /// <summary>
      /// Builds unshared triangles from three consecutive vertices each, with the circle always
      /// split into 36 steps of PI/18 (10°). a1 swings the rectangle's l2 axis in the x–z plane, a2
      /// does the same for the circle's second axis, and l4/l5 shift the circle centre in y and z.
      /// The vertex count is (36 + 36 + 4) * 3 + 4 = 232.
      /// </summary>
      public static PseudoMesh PlaceEccentricTransitionElement(double a1, double a2, double d1, double l1, double l2, double l3, double l4, double l5, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color) {
         var matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
         var m = new PseudoMesh();
         // Fond
         for (var i = 0; i < 36; i++) {
            // Fan of 36 triangles from the circle centre, all with normal +x. With a2 = 0, step i
            // lies at local (l3, -r·sin θ, r·cos θ), where θ = i·10°.
            m.VerticesAdd(new Vector3D(l3, l4, l5), new Vector3D(1, 0, 0), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(1, 0, 0), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(1, 0, 0), matrix);
         }
         // Mantle 1
         for (var i = 0; i < 9; i++) {
            // Each mantle quarter fans nine 10° arc steps from one rectangle corner. Here, corner
            // p2 (-y, +z) covers θ = 0° to 90°, which runs from p5 at (l3,-r,0) to p8 at (l3,0,r).
            // Arc vertices take the radial direction (0, -r·cos θ, r·sin θ) as their normal.
            m.VerticesAdd(new Vector3D(l2 / 2 * System.Math.Sin(a1), -l1 / 2, l2 / 2 * System.Math.Cos(a1)), new Vector3D(0, -l1 / 2, l2 / 2), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2), System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2)), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2), System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2)), matrix);
         }
         for (var i = 9; i < 18; i++) {
            // Corner p4 (+y, +z) covers θ = 90° to 180°, from p8 to p6 at (l3,r,0).
            m.VerticesAdd(new Vector3D(l2 / 2 * System.Math.Sin(a1), l1 / 2, l2 / 2 * System.Math.Cos(a1)), new Vector3D(0, l1 / 2, l2 / 2), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2), System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2)), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2), System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2)), matrix);
         }
         // Mantle 2
         for (var i = 18; i < 27; i++) {
            // Corner p3 (+y, -z) covers θ = 180° to 270°, from p6 to p7 at (l3,0,-r). Unlike the
            // other three quarters, the corner vertex here takes the arc's radial normal.
            m.VerticesAdd(new Vector3D(-l2 / 2 * System.Math.Sin(a1), l1 / 2, -l2 / 2 * System.Math.Cos(a1)), new Vector3D(0, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2), System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2)), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2), System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2)), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2), System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2)), matrix);
         }
         for (var i = 27; i < 36; i++) {
            // Corner p1 (-y, -z) covers θ = 270° to 360°, closing the ring back at p5.
            m.VerticesAdd(new Vector3D(-l2 / 2 * System.Math.Sin(a1), -l1 / 2, -l2 / 2 * System.Math.Cos(a1)), new Vector3D(0, -l1 / 2, -l2 / 2), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos(i * System.Math.PI / 18) * (d1 / 2), System.Math.Sin(i * System.Math.PI / 18) * (d1 / 2)), matrix);
            m.VerticesAdd(new Vector3D(System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Sin(a2) + l3, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2) + l4, System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2) * System.Math.Cos(a2) + l5), new Vector3D(0, -System.Math.Cos((i + 1) * System.Math.PI / 18) * (d1 / 2), System.Math.Sin((i + 1) * System.Math.PI / 18) * (d1 / 2)), matrix);
         }
         // Bounds
         // - Back
         m.VerticesAdd(new Vector3D(l3, -(d1 / 2) + l4, l5), new Vector3D(0, -1, 0), matrix);
         // Each bounds triangle fills the gap between two neighbouring fans that meet at one
         // circle extreme. Here p5 is joined to p2 and p1, with a flat normal of -y.
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * l2 / 2, -l1 / 2, System.Math.Cos(a1) * l2 / 2), new Vector3D(0, -1, 0), matrix);
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * -l2 / 2, -l1 / 2, System.Math.Cos(a1) * -l2 / 2), new Vector3D(0, -1, 0), matrix);
         // - Top
         m.VerticesAdd(new Vector3D(l3, (d1 / 2) + l4, l5), new Vector3D(0, 1, 0), matrix);
         // p6 is joined to p3 and p4, with a flat normal of +y.
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * -l2 / 2, l1 / 2, System.Math.Cos(a1) * -l2 / 2), new Vector3D(0, 1, 0), matrix);
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * l2 / 2, l1 / 2, System.Math.Cos(a1) * l2 / 2), new Vector3D(0, 1, 0), matrix);
         // - Left
         m.VerticesAdd(new Vector3D(System.Math.Sin(a2) * -(d1 / 2) + l3, (l4), System.Math.Cos(a2) * -(d1 / 2) + l5), new Vector3D(0, 0, -1), matrix);
         // p7 is joined to p1 and p3, with a flat normal of -z.
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * -l2 / 2, -l1 / 2, System.Math.Cos(a1) * -l2 / 2), new Vector3D(0, 0, -1), matrix);
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * -l2 / 2, l1 / 2, System.Math.Cos(a1) * -l2 / 2), new Vector3D(0, 0, -1), matrix);
         // - Right
         m.VerticesAdd(new Vector3D(System.Math.Sin(a2) * (d1 / 2) + l3, l4, System.Math.Cos(a2) * (d1 / 2) + l5), new Vector3D(0, 0, 1), matrix);
         // p8 is joined to p4 and p2, with a flat normal of +z.
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * l2 / 2, l1 / 2, System.Math.Cos(a1) * l2 / 2), new Vector3D(0, 0, 1), matrix);
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * l2 / 2, -l1 / 2, System.Math.Cos(a1) * l2 / 2), new Vector3D(0, 0, 1), matrix);
         // - Cap
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * -l2 / 2, l1 / 2, System.Math.Cos(a1) * -l2 / 2), new Vector3D(-1, 0, 0), matrix);
         // The rectangle at x = 0, as four vertices p3, p1, p4, p2 with normal -x; the two
         // triangles after the loop turn them into a quad.
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * -l2 / 2, -l1 / 2, System.Math.Cos(a1) * -l2 / 2), new Vector3D(-1, 0, 0), matrix);
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * l2 / 2, l1 / 2, System.Math.Cos(a1) * l2 / 2), new Vector3D(-1, 0, 0), matrix);
         m.VerticesAdd(new Vector3D(System.Math.Sin(a1) * l2 / 2, -l1 / 2, System.Math.Cos(a1) * l2 / 2), new Vector3D(-1, 0, 0), matrix);
         // Triangles
         for (var i = 0; i < (36 * 2 + 4); i++)
            m.TrianglesAdd(i * 3, i * 3 + 1, i * 3 + 2);
         // The first 76 triangles (36 base, 36 mantle, 4 bounds) use indices 0 to 227. The cap
         // starts at 228, so these two triangles are (p3, p1, p2) and (p3, p2, p4).
         m.TrianglesAdd((36 * 2 + 4) * 3, (36 * 2 + 4) * 3 + 1, (36 * 2 + 4) * 3 + 3);
         m.TrianglesAdd((36 * 2 + 4) * 3, (36 * 2 + 4) * 3 + 3, (36 * 2 + 4) * 3 + 2);
         // Vertex colours are set only when a colour is given.
         if (color.HasValue)
            m.SetColors(color.Value);
         return m;
      }

      /// <summary>
      /// Rotation is converted to degrees for the command text, while GetMesh passes radians to the
      /// same builder, so the two paths differ only in angle units.
      /// </summary>
      public override IEnumerable<string> CommandString() {
         yield return CommandString(Aspect, "PlaceTransitionElement", Diameter, Length1, Length2, Length3, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
      }
      /// <summary>
      /// Returns a constant 0 whatever quality is passed.
      /// </summary>
      public override int TriangleCount(int quality) {
         return 0;
      }
   }
}
