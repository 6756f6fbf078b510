/*
 * Models a rectangular torus: a Length1 by Length2 rectangle swept through Angle about an axis
 * parallel to local Z, at distance Radius from the rectangle's center. From these four values and
 * a Rotation/Translation pose it derives what the detection code asks of a shape: outline circles,
 * edges, handles, snap points, a triangle mesh and a command line. In the local frame the start
 * cross-section lies in the plane x = 0, centered on the origin, and the sweep center sits at (0,
 * Radius, 0). Each query builds the local-to-world Matrix4D from Rotation and Translation when it
 * is enumerated. The static mesh builder can be called without an instance, and TriangleCount must
 * stay in step with it.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using Color32 = UnityEngine.Color32;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions {
    public class RectangularTorusShapeDefinition : ShapeDefinition {
        /// <summary>
        /// Sweep angle in radians, since CommandString converts it with ToDeg. A value within 1e-5
        /// of 2π counts as a closed ring in GetCircles.
        /// </summary>
        public readonly double Angle;
        /// <summary>
        /// Radial thickness of the cross-section, along local Y: the inner wall is at distance
        /// Radius - Length1/2 from the sweep center and the outer wall at Radius + Length1/2.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Extent of the cross-section along local Z, the sweep axis; the two flat faces lie at z =
        /// -Length2/2 and z = +Length2/2.
        /// </summary>
        public readonly double Length2;
        /// <summary>
        /// Distance from the sweep center, local (0, Radius, 0), to the middle of the
        /// cross-section, which starts on the local origin.
        /// </summary>
        public readonly double Radius;

        /// <summary>
        /// Euler angles in radians. Each query rebuilds its matrix from this and Translation when
        /// enumeration starts, so a new value is seen by the next enumeration.
        /// </summary>
        public sealed override Vector3D Rotation {
            get;
            set;
        }

        public sealed override Vector3D Translation {
            get;
            set;
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.RectangularTorus;

        public override bool SupportsCircles => true;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        /// <summary>
        /// No center point is offered, though the sweep center still anchors the angular and radius
        /// handles.
        /// </summary>
        public override bool SupportsCenter => false;

        /// <summary>
        /// Visible, Color, Name and Path are not set by this constructor; angle and rotation are
        /// taken in radians.
        /// </summary>
        public RectangularTorusShapeDefinition(int aspect, double angle, double length1, double length2, double radius, Vector3D rotation,
            Vector3D translation) {
            Aspect = aspect;
            Angle = angle;
            Length1 = length1;
            Length2 = length2;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Maps the body's Angle1 to Angle and its Radius1 to Radius, and copies display fields and
        /// pose as they are.
        /// </summary>
        public RectangularTorusShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle = body.Angle1;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Radius = body.Radius1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider() => new RectangularTorusCollider(this);

        /// <summary>
        /// Only a closed ring yields anything, because for a partial sweep the rims are arcs. It
        /// then yields four circles, the inner and outer rim of each flat face. Each circle is
        /// centered on the sweep center at that face's height, with normal -z on the lower face and
        /// +z on the upper.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles() {
            if (Math.Abs(Angle - 2 * Math.PI) < 0.00001) {
                Matrix4D m = new Matrix4D(Rotation, Translation);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, -Length2 / 2)), m.Rotate(new Vector3D(0, 0, -1)), Radius + Length1 / 2);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, -Length2 / 2)), m.Rotate(new Vector3D(0, 0, -1)), Radius - Length1 / 2);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, Length2 / 2)), m.Rotate(new Vector3D(0, 0, 1)), Radius + Length1 / 2);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, Length2 / 2)), m.Rotate(new Vector3D(0, 0, 1)), Radius - Length1 / 2);
            }
        }

        /// <summary>
        /// p1..p4 are the corners of the start section. p5..p8 are the corners of the end section,
        /// where a point at distance d from the sweep center maps to (sin(Angle)·d, Radius -
        /// cos(Angle)·d). For example, Angle = 90° with d = Radius - Length1/2 gives p5 = (Radius -
        /// Length1/2, Radius, Length2/2). Each group yields the four sides of its rectangle; the
        /// curved edges between the sections are not included.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges() {
            Matrix4D m = new Matrix4D(Rotation, Translation);

            Vector3D p1 = m.Transform(new Vector3D(0, -Length1 / 2, -Length2 / 2));
            Vector3D p2 = m.Transform(new Vector3D(0, -Length1 / 2, Length2 / 2));
            Vector3D p3 = m.Transform(new Vector3D(0, Length1 / 2, -Length2 / 2));
            Vector3D p4 = m.Transform(new Vector3D(0, Length1 / 2, Length2 / 2));

            Vector3D p5 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius - Length1 / 2), Radius - Math.Cos(Angle) * (Radius - Length1 / 2), Length2 / 2));
            Vector3D p6 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius - Length1 / 2), Radius - Math.Cos(Angle) * (Radius - Length1 / 2), -Length2 / 2));
            Vector3D p7 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius + Length1 / 2), Radius - Math.Cos(Angle) * (Radius + Length1 / 2), Length2 / 2));
            Vector3D p8 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius + Length1 / 2), Radius - Math.Cos(Angle) * (Radius + Length1 / 2), -Length2 / 2));

            yield return new Polygon3D(p1, p2);
            yield return new Polygon3D(p1, p3);
            yield return new Polygon3D(p4, p2);
            yield return new Polygon3D(p4, p3);
            yield return new Polygon3D(p5, p6);
            yield return new Polygon3D(p5, p7);
            yield return new Polygon3D(p8, p7);
            yield return new Polygon3D(p8, p6);
        }

        /// <summary>
        /// One handle edits Angle from 0 upward and sits at the sweep center. Its orientation uses
        /// the rotation-only matrix turned a further 90° about local Y, so translation stays out of
        /// the angles.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
            Matrix4D m = new Matrix4D(Rotation, Translation);
            Matrix4D rot = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle, string.Empty,
                (rot * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, Radius, 0)));
        }

        /// <summary>
        /// Three handles, for Length1, Length2 and Radius, each bounded below by 0 and unbounded
        /// above. The Length1 handle sits at the inner edge of the start section, the Length2
        /// handle on its +z face, and the Radius handle at the sweep center.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Matrix4D rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length1, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, Length1 / 2, 0)));
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Length2, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, Length2 / 2)));
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Radius, string.Empty,
                (rotationMatrix * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, Radius, 0)));
        }

        /// <summary>
        /// Yields the start-section center, the end-section center on the centerline of radius
        /// Radius, and the point where the centerline tangents at start and end meet.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints() {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(Math.Sin(Angle) * Radius, Radius - Math.Cos(Angle) * Radius, 0)));
            // The start tangent runs along local X and meets the end tangent at x =
            // Radius·tan(Angle/2); for Angle = 90° that is x = Radius. Near a half-turn the
            // tangents become parallel and tan grows without bound, so past 100 the point stays at
            // the origin.
            double angle = Angle / 2;
            double x = 0;
            if (Math.Abs(Math.Tan(angle)) < 100)
                x = Math.Tan(angle) * Radius;
            yield return new Vector3D(matrix.Transform(new Vector3D(x, 0, 0)));
        }

        /// <summary>
        /// Eight points, one per segment from GetEdges and in the same order, each the mean of the
        /// segment's two vertices.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints() {
            foreach (Polygon3D edge in GetEdges()) {
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
            }
        }

        /// <summary>
        /// quality becomes the number of angular divisions of the sweep.
        /// </summary>
        public override PseudoMesh GetMesh(int quality) => PlaceRectangularTorus(Angle, Length1, Length2, Radius,
            Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);

        /// <summary>
        /// Vertices are laid out in blocks: 0–3 for the start cap, 4–7 for the end cap, then
        /// divisions+1 rings of four for the curved walls, then divisions+1 rings of four for the
        /// flat faces. Each ring is ordered inner -z, outer -z, outer +z, inner +z. Wall and face
        /// rings repeat the same positions so each face has its own normals, which keeps the edges
        /// hard.
        /// </summary>
        public static PseudoMesh PlaceRectangularTorus(double a1, double l1, double l2, double r1, double rx, double ry,
            double rz, double tx, double ty, double tz, int edges, Color32? color) {
            Matrix4D matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            PseudoMesh capped = new PseudoMesh();
            // Edges
            // Start Right
            capped.VerticesAdd(new Vector3D(0, +l1 / 2, -l2 / 2), new Vector3D(-1, 0, 0), matrix);
            capped.VerticesAdd(new Vector3D(0, -l1 / 2, -l2 / 2), new Vector3D(-1, 0, 0), matrix);
            capped.VerticesAdd(new Vector3D(0, -l1 / 2, +l2 / 2), new Vector3D(-1, 0, 0), matrix);
            capped.VerticesAdd(new Vector3D(0, +l1 / 2, +l2 / 2), new Vector3D(-1, 0, 0), matrix);
            // End Right
            capped.VerticesAdd(new Vector3D(Math.Sin(a1) * (-l1 / 2 + r1),
                    Math.Cos(a1) * (+l1 / 2 - r1) + r1, -l2 / 2),
                new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), matrix);
            capped.VerticesAdd(new Vector3D(Math.Sin(a1) * (+l1 / 2 + r1),
                    Math.Cos(a1) * (-l1 / 2 - r1) + r1, -l2 / 2),
                new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), matrix);
            capped.VerticesAdd(new Vector3D(Math.Sin(a1) * (+l1 / 2 + r1),
                    Math.Cos(a1) * (-l1 / 2 - r1) + r1, +l2 / 2),
                new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), matrix);
            capped.VerticesAdd(new Vector3D(Math.Sin(a1) * (-l1 / 2 + r1),
                    Math.Cos(a1) * (+l1 / 2 - r1) + r1, +l2 / 2),
                new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), matrix);
            // Triangles (Start + End)
            capped.TrianglesAdd(0 + 0, 0 + 1, 0 + 2);
            capped.TrianglesAdd(0 + 0, 0 + 2, 0 + 3);
            capped.TrianglesAdd(4 + 0, 4 + 2, 4 + 1);
            capped.TrianglesAdd(4 + 0, 4 + 3, 4 + 2);
            // Vertices Side parallel to Y Axis
            int divisions = edges;
            // One more ring than divisions, so the last ring lands exactly on a1; for a1 = π/2 and
            // 2 divisions the angles are 0, π/4 and π/2.
            for (int i = 0; i < divisions + 1; i++) {
                // Inner wall normals (-sin, cos, 0) point toward the sweep center and outer wall
                // normals are their negation.
                double curAngle = i * a1 / divisions;
                // In 
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (-l1 / 2 + r1),
                        Math.Cos(curAngle) * (+l1 / 2 - r1) + r1, -l2 / 2),
                    new Vector3D(-Math.Sin(curAngle), Math.Cos(curAngle), 0), matrix);
                // Out 
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (+l1 / 2 + r1),
                        Math.Cos(curAngle) * (-l1 / 2 - r1) + r1, -l2 / 2),
                    new Vector3D(Math.Sin(curAngle), -Math.Cos(curAngle), 0), matrix);
                // Out
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (+l1 / 2 + r1),
                        Math.Cos(curAngle) * (-l1 / 2 - r1) + r1, +l2 / 2),
                    new Vector3D(Math.Sin(curAngle), -Math.Cos(curAngle), 0), matrix);
                // In
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (-l1 / 2 + r1),
                        Math.Cos(curAngle) * (+l1 / 2 - r1) + r1, +l2 / 2),
                    new Vector3D(-Math.Sin(curAngle), Math.Cos(curAngle), 0), matrix);
            }

            // Triangles Side parallel to Y Axis
            for (int i = 1; i < divisions + 1; i++) {
                // Side triangle
                capped.TrianglesAdd(8 + i * 4 + 0 - 3, 8 + i * 4 + 1, 8 + i * 4 + 2);
                // With b = 8 + 4i, this triangle and the one before it close the outer wall quad
                // between ring i-1 (b-3, b-2) and ring i (b+1, b+2).
                capped.TrianglesAdd(8 + i * 4 + 0 - 3, 8 + i * 4 + 2, 8 + i * 4 + 0 - 2);
                // Side triangle
                capped.TrianglesAdd(8 + i * 4 + 0 - 4, 8 + i * 4 + 2 + 1, 8 + i * 4 + 1 - 1);
                // Inner wall quad between ring i-1 (b-4, b-1) and ring i (b, b+3).
                capped.TrianglesAdd(8 + i * 4 + 0 - 4, 8 + i * 4 + 0 - 1, 8 + i * 4 + 2 + 1);
            }

            // Vertices Side for 90 deg rotation (Start and End)
            for (int i = 0; i < divisions + 1; i++) {
                // Face rings start at B = 8 + 4(divisions+1) and carry ±z normals. The next loop
                // joins rings i-1 and i with two triangles on the +z face, using ring slots 2 and
                // 3, and two on the -z face, using slots 0 and 1.
                double curAngle = i * a1 / divisions;
                // Start Inner
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (-l1 / 2 + r1),
                        Math.Cos(curAngle) * (+l1 / 2 - r1) + r1, -l2 / 2),
                    new Vector3D(0, 0, -1), matrix);
                // Start Outer
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (+l1 / 2 + r1),
                        Math.Cos(curAngle) * (-l1 / 2 - r1) + r1, -l2 / 2),
                    new Vector3D(0, 0, -1), matrix);
                // End 
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (+l1 / 2 + r1),
                        Math.Cos(curAngle) * (-l1 / 2 - r1) + r1, +l2 / 2),
                    new Vector3D(0, 0, 1), matrix);
                // End 
                capped.VerticesAdd(new Vector3D(Math.Sin(curAngle) * (-l1 / 2 + r1),
                        Math.Cos(curAngle) * (+l1 / 2 - r1) + r1, +l2 / 2),
                    new Vector3D(0, 0, 1), matrix);
            }

            // Triangles Side for 90 deg rotation (Start and End)
            for (int i = 1; i < divisions + 1; i++) {
                // Triangle in between (End)
                capped.TrianglesAdd(8 + (divisions + 1) * 4 + i * 4 - 2 + 1, 8 + (divisions + 1) * 4 + i * 4 - 2 + 4,
                    8 + (divisions + 1) * 4 + i * 4 - 2 + 1 + 4);
                // Triangle closing Quad (End)
                capped.TrianglesAdd(8 + (divisions + 1) * 4 + i * 4 - 2 + 1, 8 + (divisions + 1) * 4 + i * 4 - 2 + 0,
                    8 + (divisions + 1) * 4 + i * 4 - 2 + 4);
                // Triangle in between (Start)
                capped.TrianglesAdd(8 + (divisions + 1) * 4 + i * 4 - 1 - 2, 8 + (divisions + 1) * 4 + i * 4 + 2 - 2,
                    8 + (divisions + 1) * 4 + i * 4 + 3 - 2);
                // Triangle closing Quad (Start)
                capped.TrianglesAdd(8 + (divisions + 1) * 4 + i * 4 - 1 - 2, 8 + (divisions + 1) * 4 + i * 4 - 2 - 2,
                    8 + (divisions + 1) * 4 + i * 4 + 2 - 2);
            }

            // Colors are applied only when one is given; otherwise the mesh keeps whatever
            // PseudoMesh assigns by default.
            if (color != null) {
                capped.SetColors((Color32)color);
            }

            // Totals are 8 + 8(divisions+1) vertices and 4 + 8·divisions triangles; quality 3
            // gives 40 vertices and 28 triangles.
            return capped;
        }

        public override IEnumerable<string> CommandString() {
            // Arguments follow the parameter order of PlaceRectangularTorus, with Angle and the
            // three rotation angles converted to degrees.
            yield return ShapeDefinition.CommandString(Aspect, "PlaceRectangularTorus", Helper.ToDeg(Angle), Length1, Length2, Radius, Helper.ToDeg(Rotation.X),
                Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }


        public override int TriangleCount(int quality) {
            // The two cap quads give 4 triangles, and each division adds two wall quads and two
            // face quads, 8 triangles, matching PlaceRectangularTorus.
            return quality * 8 + 4;
        }
    }
}
