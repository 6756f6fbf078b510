/*
 * Describes a solid formed by joining two vertical rectangles into six quadrilateral faces. The
 * first rectangle is Length1 by Length2, centred on the local origin and turned about local Y by
 * Angle1. The second is Length3 by Length4, offset by Length5, Length6 and Length7 and turned by
 * Angle2. Corner points, the twelve edges, edge midpoints, handles and the mesh are all derived
 * from these readonly values. Each of them also applies the settable Rotation and Translation
 * through a placement matrix rebuilt on every call. CommandString writes the same values out in
 * the argument order of the static mesh builder.
 */
using System;
using System.Collections.Generic;

using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions {
    /// <summary>
    /// Angles are held in radians: they feed Math.Sin and Math.Cos directly and are converted with
    /// Helper.ToDeg only when CommandString writes them out.
    /// </summary>
    public class EccentricRectangularPrismShapeDefinition : ShapeDefinition {
        /// <summary>
        /// Turns the first rectangle's width direction to (sin Angle1, 0, cos Angle1), so at zero
        /// its width runs along local Z.
        /// </summary>
        public readonly double Angle1;
        /// <summary>
        /// Turns the second rectangle about the vertical line at X = Length5, Z = Length7 -
        /// Length2/2 + Length4/2, which is its centre when Angle2 is zero.
        /// </summary>
        public readonly double Angle2;
        /// <summary>
        /// Height of the first rectangle, which spans -Length1/2 to +Length1/2 on local Y.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Width of the first rectangle, centred on the origin along the Angle1 direction.
        /// </summary>
        public readonly double Length2;
        public readonly double Length3;
        public readonly double Length4;
        /// <summary>
        /// X offset of the second rectangle's centre line from the local origin.
        /// </summary>
        public readonly double Length5;
        /// <summary>
        /// Lifts the second rectangle's bottom above the first's bottom. With Length1 = 4, Length3
        /// = 2 and Length6 = 1, the second rectangle spans Y = -1 to 1.
        /// </summary>
        public readonly double Length6;
        /// <summary>
        /// With Angle2 zero, this shifts the second rectangle's near end from the first's near end
        /// at -Length2/2. With Length2 = 4, Length4 = 2 and Length7 = 1, it spans Z = -1 to 1.
        /// </summary>
        public readonly double Length7;
        /// <summary>
        /// Unlike the dimensions these can change after construction, and every method below reads
        /// their current values.
        /// </summary>
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.EccentricRectangularPrism;
        /// <summary>
        /// The false flags pair with GetCircles and GetCenter, which throw NotSupportedException.
        /// </summary>
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Unlike the Body constructor, this leaves Visible, Color, Name and Path untouched, and
        /// the angles are stored as given.
        /// </summary>
        public EccentricRectangularPrismShapeDefinition(int aspect, double angle1, double angle2, double length1, double length2, double length3, double length4, double length5, double length6, double length7, Vector3D rotation, Vector3D translation) {
            this.Aspect = aspect;
            this.Angle1 = angle1;
            this.Angle2 = angle2;
            this.Length1 = length1;
            this.Length2 = length2;
            this.Length3 = length3;
            this.Length4 = length4;
            this.Length5 = length5;
            this.Length6 = length6;
            this.Length7 = length7;
            this.Rotation = rotation;
            this.Translation = translation;
        }

        /// <summary>
        /// The body's angles are copied without conversion, so they must already be radians for the
        /// trigonometry below.
        /// </summary>
        public EccentricRectangularPrismShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            this.Visible = body.Visible;
            this.Color = body.Color;
            this.Name = body.Name;
            this.Path = body.Path;

            this.Aspect = body.Aspect;
            this.Angle1 = body.Angle1;
            this.Angle2 = body.Angle2;
            this.Length1 = body.Length1;
            this.Length2 = body.Length2;
            this.Length3 = body.Length3;
            this.Length4 = body.Length4;
            this.Length5 = body.Length5;
            this.Length6 = body.Length6;
            this.Length7 = body.Length7;
            this.Rotation = body.Rotation;
            this.Translation = body.Translation;
        }

        public override Collider GetCollider() {
            return new EccentricRectangularPrismCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Yields twelve two-point edges. The first four outline the first rectangle, the next four
        /// join matching corners (A–E, C–F, B–H, D–G), and the last four outline the second
        /// rectangle. Corners are computed when enumeration starts, so a later change to Rotation
        /// or Translation shows only in a new enumeration.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges() {
            GetCornerPoints(out Vector3D A, out Vector3D B, out Vector3D C, out Vector3D D, out Vector3D E, out Vector3D F, out Vector3D G, out Vector3D H);
            yield return new Polygon3D(A, B);
            yield return new Polygon3D(A, C);
            yield return new Polygon3D(D, C);
            yield return new Polygon3D(D, B);
            yield return new Polygon3D(A, E);
            yield return new Polygon3D(C, F);
            yield return new Polygon3D(B, H);
            yield return new Polygon3D(D, G);
            yield return new Polygon3D(E, F);
            yield return new Polygon3D(E, H);
            yield return new Polygon3D(G, H);
            yield return new Polygon3D(G, F);
        }

        /// <summary>
        /// The Angle1 handle sits at the placed local origin, the centre of the first rectangle.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Matrix4D rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);

            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle1, string.Empty,
                rotationMatrix.Transform(Vector3D.Zero),
                matrix.Transform(Vector3D.Zero));
                
            // The Angle2 handle sits Length5 along local X. It is shown against the same unshifted
            // orientation as Angle1.
            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle2, string.Empty,
                rotationMatrix.Transform(Vector3D.Zero),
                matrix.Transform(new Vector3D(Length5, 0.0, 0.0))
                );
        }

        /// <summary>
        /// Handle positions ignore Angle1 and Angle2, so they sit on the rectangles' edges only
        /// when both angles are zero. Every handle but the first is oriented by composing the
        /// shape's rotation with a fixed 90-degree turn about local Z or Y, then reading the result
        /// back with Angles().
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Matrix4D rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);

            // Uses the raw Rotation and Translation, so this handle starts at the placed origin.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length5, string.Empty, 
                Rotation,
                Translation);

            // Placed at Y = Length1/2, the top of the first rectangle.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0.0, 0.0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(0, Length1 / 2, 0)));

            // Placed at Z = Length2/2, the far end of the first rectangle when Angle1 is zero.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length2, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0.0, Helper.ToRad(90), 0.0), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(0, 0, Length2 / 2)));

            // The Y term simplifies to Length6 - Length1/2 + Length3, the top of the second
            // rectangle; with Length1 = 4, Length3 = 2 and Length6 = 1 it is 1. The Z term is the
            // second rectangle's centre at zero Angle2.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length3, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0.0, 0.0 , -Helper.ToRad(90)), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(Length5, Length6 - (Length1 - Length3) / 2 + Length3 / 2, Length7 - (Length2 - Length4) / 2)));

            // The Z term simplifies to Length7 - Length2/2 + Length4, the second rectangle's far
            // end at zero Angle2; with Length2 = 4, Length4 = 2 and Length7 = 1 it is 1. Y is the
            // second rectangle's mid-height.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length4, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0.0, Helper.ToRad(90), 0.0), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(Length5, Length6 - (Length1 - Length3) / 2, Length7 - (Length2 - Length4) / 2 + Length4 / 2)));

            // The Length6 and Length7 handles share the point (Length5, 0, 0) and differ only in
            // direction: +90 degrees about Z here, -90 degrees about Y for Length7.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length6, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0.0, 0.0, Helper.ToRad(90)), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(Length5, 0, 0)));

            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length7, string.Empty, 
                (rotationMatrix* new Matrix4D(new Vector3D(0.0, -Helper.ToRad(90), 0.0), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(Length5, 0, 0)));
        }

        /// <summary>
        /// Yields A to H in the order the private overload fills them, eight points in all.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints() {
            GetCornerPoints(out Vector3D A, out Vector3D B, out Vector3D C, out Vector3D D, out Vector3D E, out Vector3D F, out Vector3D G, out Vector3D H);
            yield return A;
            yield return B;
            yield return C;
            yield return D;
            yield return E;
            yield return F;
            yield return G;
            yield return H;
        }

        /// <summary>
        /// A–D belong to the first rectangle: A and C lie on its negative width side, A and B at
        /// its bottom. E–H belong to the second rectangle: E and F lie on its negative side, E and
        /// H at its bottom. All eight are placed by the same Rotation and Translation matrix.
        /// </summary>
        private void GetCornerPoints(out Vector3D A, out Vector3D B, out Vector3D C, out Vector3D D, out Vector3D E, out Vector3D F, out Vector3D G, out Vector3D H) {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            A = matrix.Transform(new Vector3D(-Length2 / 2 * Math.Sin(Angle1), -Length1 / 2, -Length2 / 2 * Math.Cos(Angle1)));
            B = matrix.Transform(new Vector3D(+Length2 / 2 * Math.Sin(Angle1), -Length1 / 2, +Length2 / 2 * Math.Cos(Angle1)));
            C = matrix.Transform(new Vector3D(-Length2 / 2 * Math.Sin(Angle1), +Length1 / 2, -Length2 / 2 * Math.Cos(Angle1)));
            D = matrix.Transform(new Vector3D(+Length2 / 2 * Math.Sin(Angle1), +Length1 / 2, +Length2 / 2 * Math.Cos(Angle1)));

            // Example with zero Angle2, Length1 = 4, Length2 = 4, Length4 = 2, Length5 = 3,
            // Length6 = 1 and Length7 = 1: E is (3, -1, -1) before placement.
            E = matrix.Transform(new Vector3D(Math.Sin(Angle2) * -Length4 / 2 + Length5, -Length1 / 2 + Length6, Math.Cos(Angle2) * -Length4 / 2 + Length4 / 2 - Length2 / 2 + Length7));
            F = matrix.Transform(new Vector3D(Math.Sin(Angle2) * -Length4 / 2 + Length5, -Length1 / 2 + Length3 + Length6, Math.Cos(Angle2) * -Length4 / 2 + Length4 / 2 - Length2 / 2 + Length7));
            G = matrix.Transform(new Vector3D(Math.Sin(Angle2) * +Length4 / 2 + Length5, -Length1 / 2 + Length3 + Length6, Math.Cos(Angle2) * +Length4 / 2 + Length4 / 2 - Length2 / 2 + Length7));
            H = matrix.Transform(new Vector3D(Math.Sin(Angle2) * +Length4 / 2 + Length5, -Length1 / 2 + Length6, Math.Cos(Angle2) * +Length4 / 2 + Length4 / 2 - Length2 / 2 + Length7));
        }

        /// <summary>
        /// Yields one midpoint per edge, in the same order as GetEdges, twelve in all.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints() {
            foreach (Polygon3D polygon in GetEdges()) {
                yield return (polygon.Vertices[0] + polygon.Vertices[1]) / 2;
            }
        }

        /// <summary>
        /// Passes the stored radians and the current Rotation and Translation components in the
        /// parameter order the static builder expects.
        /// </summary>
        public override PseudoMesh GetMesh(int quality) {
            return PlaceEccentricRectangularPrism(Angle1, Angle2, Length1, Length2, Length3, Length4, Length5, Length6, Length7, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality) {
            throw new NotSupportedException();
        }

        public override Vector3D GetCenter() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds six quadrilateral faces, each from four vertices of its own so each face carries
        /// a single normal: 24 vertices and 12 triangles. The triangle indices assume face k owns
        /// indices 4k to 4k+3 in call order, so reordering any VerticesAdd call breaks its face.
        /// </summary>
        public static PseudoMesh PlaceEccentricRectangularPrism(double a1, double a2, double l1, double l2, double l3, double l4, double l5, double l6, double l7, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color) {
            // Every vertex is passed with t. The local coordinates below match GetCornerPoints,
            // but the letters name different corners.
            Matrix4D t = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            PseudoMesh mesh = new PseudoMesh();

            // First face: the rectangle turned by a1. H and E are its top corners, D and A its
            // bottom ones.
            Vector3D H = new Vector3D(Math.Sin(a1) * -l2 / 2, +l1 / 2, Math.Cos(a1) * -l2 / 2);
            Vector3D D = new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2);
            Vector3D E = new Vector3D(Math.Sin(a1) * +l2 / 2, +l1 / 2, Math.Cos(a1) * +l2 / 2);
            Vector3D A = new Vector3D(Math.Sin(a1) * +l2 / 2, -l1 / 2, Math.Cos(a1) * +l2 / 2);

            // The normal comes from two normalized edges leaving D, and all four vertices of this
            // face share it.
            Vector3D N1 = (H - D).Normalized * (E - D).Normalized;

            mesh.VerticesAdd(H, N1, t);
            mesh.VerticesAdd(D, N1, t);
            mesh.VerticesAdd(E, N1, t);
            mesh.VerticesAdd(A, N1, t);

            mesh.TrianglesAdd(0, 1, 2);
            mesh.TrianglesAdd(1, 3, 2);

            // Second face: the l3 by l4 rectangle. H1 and E1 lie at its bottom, D1 and A1 at its
            // top.
            Vector3D H1 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D D1 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l3 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D E1 = new Vector3D(Math.Sin(a2) * +l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * +l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D A1 = new Vector3D(Math.Sin(a2) * +l4 / 2 + l5, -l1 / 2 + l3 + l6, Math.Cos(a2) * +l4 / 2 + l4 / 2 - l2 / 2 + l7);

            Vector3D N2 = (H1 - D1).Normalized * (E1 - D1).Normalized;

            mesh.VerticesAdd(H1, N2, t);
            mesh.VerticesAdd(D1, N2, t);
            mesh.VerticesAdd(E1, N2, t);
            mesh.VerticesAdd(A1, N2, t);

            mesh.TrianglesAdd(4, 5, 6);
            mesh.TrianglesAdd(6, 5, 7);

            // Bottom face joining the lower edges: B and C sit at Y = -l1/2, while F and G sit at
            // Y = -l1/2 + l6.
            Vector3D B = new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2);
            Vector3D F = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D C = new Vector3D(Math.Sin(a1) * +l2 / 2, -l1 / 2, Math.Cos(a1) * +l2 / 2);
            Vector3D G = new Vector3D(Math.Sin(a2) * +l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * +l4 / 2 + l4 / 2 - l2 / 2 + l7);

            Vector3D N3 = (B - F).Normalized * (C - F).Normalized;

            mesh.VerticesAdd(B, N3, t);
            mesh.VerticesAdd(F, N3, t);
            mesh.VerticesAdd(C, N3, t);
            mesh.VerticesAdd(G, N3, t);

            // Triangles B-F-G and B-G-C split this quad along the B–G diagonal.
            mesh.TrianglesAdd(8, 9, 11);
            mesh.TrianglesAdd(8, 11, 10);

            // Top face joining the upper edges: E2 and H2 sit at Y = +l1/2, while A2 and D2 sit at
            // Y = -l1/2 + l3 + l6.
            Vector3D E2 = new Vector3D(Math.Sin(a1) * +l2 / 2, +l1 / 2, Math.Cos(a1) * +l2 / 2);
            Vector3D A2 = new Vector3D(Math.Sin(a2) * +l4 / 2 + l5, -l1 / 2 + l3 + l6, Math.Cos(a2) * +l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D H2 = new Vector3D(Math.Sin(a1) * -l2 / 2, +l1 / 2, Math.Cos(a1) * -l2 / 2);
            Vector3D D2 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l3 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);

            Vector3D N4 = (E2 - A2).Normalized * (H2 - A2).Normalized;

            mesh.VerticesAdd(E2, N4, t);
            mesh.VerticesAdd(A2, N4, t);
            mesh.VerticesAdd(H2, N4, t);
            mesh.VerticesAdd(D2, N4, t);

            mesh.TrianglesAdd(12, 13, 14);
            mesh.TrianglesAdd(13, 15, 14);

            // Side face joining both rectangles on their positive width side.
            Vector3D E3 = new Vector3D(Math.Sin(a1) * +l2 / 2, +l1 / 2, Math.Cos(a1) * +l2 / 2);
            Vector3D A3 = new Vector3D(Math.Sin(a1) * +l2 / 2, -l1 / 2, Math.Cos(a1) * +l2 / 2);
            Vector3D G3 = new Vector3D(Math.Sin(a2) * +l4 / 2 + l5, -l1 / 2 + l3 + l6, Math.Cos(a2) * +l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D C3 = new Vector3D(Math.Sin(a2) * +l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * +l4 / 2 + l4 / 2 - l2 / 2 + l7);

            Vector3D N5 = (E3 - A3).Normalized * (G3 - A3).Normalized;

            mesh.VerticesAdd(E3, N5, t);
            mesh.VerticesAdd(A3, N5, t);
            mesh.VerticesAdd(G3, N5, t);
            mesh.VerticesAdd(C3, N5, t);

            mesh.TrianglesAdd(16, 17, 18);
            mesh.TrianglesAdd(17, 19, 18);

            // Side face joining both rectangles on their negative width side.
            Vector3D H4 = new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2);
            Vector3D B0 = new Vector3D(Math.Sin(a1) * -l2 / 2, +l1 / 2, Math.Cos(a1) * -l2 / 2);
            Vector3D F0 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);
            Vector3D D0 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l3 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);

            Vector3D N6 = (H4 - B0).Normalized * (F0 - B0).Normalized;

            mesh.VerticesAdd(H4, N6, t);
            mesh.VerticesAdd(B0, N6, t);
            mesh.VerticesAdd(F0, N6, t);
            mesh.VerticesAdd(D0, N6, t);

            mesh.TrianglesAdd(20, 21, 22);
            mesh.TrianglesAdd(21, 23, 22);

            // Colours are set only when one is given, after all 24 vertices exist.
            if (color.HasValue) mesh.SetColors(color.Value);

            return mesh;
        }

        /// <summary>
        /// Angles and rotation go out in degrees via Helper.ToDeg, while lengths and translation
        /// are written unchanged. The argument order matches PlaceEccentricRectangularPrism.
        /// </summary>
        public override IEnumerable<string> CommandString() {
            yield return CommandString(Aspect, "PlaceEccentricRectangularPrism", 
                Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Length1, Length2, Length3, Length4, Length5, Length6, Length7, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        /// <summary>
        /// Fixed at twelve for any quality: two triangles for each of the six faces built in
        /// PlaceEccentricRectangularPrism.
        /// </summary>
        public override int TriangleCount(int quality) {
            return 12;
        }
    }
}
