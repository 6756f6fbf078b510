/*
 * Describes a solid that joins a rectangle centred on the local origin to a circle whose centre is
 * offset by Length3, Length4 and Length5, and turns those numbers into the editor geometry that
 * the ShapeDefinition overrides return. Each point is built in local coordinates and then placed
 * by a Matrix4D made from Rotation and Translation, so the corners, edges, midpoints, circle,
 * handles and mesh share one placement. The private GetCornerPoints overload is the common source:
 * the public corner list, the twelve edges and, through the edges, the midpoints all derive from
 * its eight points. The static mesh builder repeats the same point formulas with raw numbers.
 * CommandString writes the parameters back in the order that builder takes them, with angles
 * turned into degrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using BellaFen.Geometry.Mesh;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class EccentricTransitionElementShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Angle1 turns the rectangle's width direction within the local XZ plane to (sin Angle1,
        /// 0, cos Angle1); at 0 the width runs along Z. Angles are held in radians here, since they
        /// feed Math.Sin and Math.Cos directly and CommandString converts them to degrees.
        /// </summary>
        public readonly double Angle1;
        /// <summary>
        /// Angle2 turns the round end's in-plane direction the same way, to (sin Angle2, 0, cos
        /// Angle2); the circle's other axis is always local Y.
        /// </summary>
        public readonly double Angle2;
        /// <summary>
        /// Full diameter of the round end; every formula uses half of it as the radius.
        /// </summary>
        public readonly double Diameter;
        /// <summary>
        /// Length1 is the rectangle's extent along local Y, split evenly either side of the origin.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Length2 is the rectangle's extent along the Angle1 direction, also centred on the
        /// origin.
        /// </summary>
        public readonly double Length2;
        /// <summary>
        /// Length3, Length4 and Length5 are the local X, Y and Z of the round end's centre relative
        /// to the rectangle's centre.
        /// </summary>
        public readonly double Length3;
        public readonly double Length4;
        public readonly double Length5;

        /// <summary>
        /// Rotation and Translation build the Matrix4D that places every local point; Rotation is
        /// in radians too, given the ToDeg calls in CommandString.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.EccentricTransitionElement;

        public override bool SupportsCircles => true;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public EccentricTransitionElementShapeDefinition(int aspect, double angle1, double angle2, double diameter, double length1, double length2, double length3, double length4, double length5, Vector3D rotation, Vector3D translation)
        {
            // Aspect is passed unchanged to every handle and to the command string.
            Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Diameter = diameter;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Length4 = length4;
            Length5 = length5;
            Rotation = rotation;
            Translation = translation;

        }

        /// <summary>
        /// Copies the display properties and all dimensions from a Body; the Body's Diameter1
        /// becomes Diameter.
        /// </summary>
        public EccentricTransitionElementShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;

            Aspect = body.Aspect;

            Angle1 = body.Angle1;
            Angle2 = body.Angle2;
            Diameter = body.Diameter1;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;
            Length4 = body.Length4;
            Length5 = body.Length5;

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider() =>
            new EccentricTransitionElementCollider(this);

        public override IEnumerable<Circle3D> GetCircles()
        {
            // dir is perpendicular both to local Y and to the Angle2 direction, so it is the
            // circle's normal; with Angle2 = 0 it is (1, 0, 0) and the circle lies in the local YZ
            // plane.
            var dir = new Vector3D(Math.Cos(Angle2), 0, -Math.Sin(Angle2));
            var rM = new Matrix4D(Rotation, new Vector3D());
            var m = new Matrix4D(Rotation, Translation);
            // Only the rotation part is applied to dir, since a direction must not be shifted by
            // Translation.
            dir = rM.Transform(dir);

            // Below 0.001 nothing is yielded, so a zero or negative diameter gives an empty
            // sequence.
            if (Diameter >= 0.001)
            {
                // The circle centre uses Length3, Length4 and Length5 and its normal follows
                // Angle2, like the corner points and mesh.
                yield return new Circle3D(m.Transform(new Vector3D(Length3, Length4, Length5)), dir, Diameter / 2);
            }
        }

        /// <summary>
        /// Twelve edges: the four rectangle sides, then two per corner reaching the round end. Each
        /// rectangle corner joins the two circle points bounding the quarter it faces, e.g. v2 (the
        /// +Length2/2 side, bottom) joins v5 at the bottom and v7 on the +Angle2 side; these
        /// pairings match the four triangle fans in the mesh.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            var v1 = new Vector3D();
            var v2 = new Vector3D();
            var v3 = new Vector3D();
            var v4 = new Vector3D();
            var v5 = new Vector3D();
            var v6 = new Vector3D();
            var v7 = new Vector3D();
            var v8 = new Vector3D();
            GetCornerPoints(out v1, out v2, out v3, out v4, out v5, out v6, out v7, out v8);

            yield return new Polygon3D(new[] { v1, v3 });
            yield return new Polygon3D(new[] { v1, v2 });
            yield return new Polygon3D(new[] { v4, v3 });
            yield return new Polygon3D(new[] { v4, v2 });
            yield return new Polygon3D(new[] { v1, v5 });
            yield return new Polygon3D(new[] { v2, v5 });
            yield return new Polygon3D(new[] { v3, v6 });
            yield return new Polygon3D(new[] { v4, v6 });

            yield return new Polygon3D(new[] { v1, v8 });
            yield return new Polygon3D(new[] { v3, v8 });
            yield return new Polygon3D(new[] { v4, v7 });
            yield return new Polygon3D(new[] { v2, v7 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // Angle handles sit at the rectangle end (origin) and at the round end's centre
            // (Length3, Length4, Length5); both have range 0 to infinity and an empty label.
            var m = new Matrix4D(Rotation, Translation);
            var rM = new Matrix4D(Rotation, Vector3D.Zero);

            // The first handle edits Angle1 and the second Angle2; they share one orientation and
            // differ only in position.
            yield return new AngularHandleShapeDefinition(
               Aspect, 0, double.PositiveInfinity,
               Angle1, "",
               rM.Transform(Vector3D.Zero), m.Transform(Vector3D.Zero));

            yield return new AngularHandleShapeDefinition(
                Aspect, 0, double.PositiveInfinity,
               Angle2, "",
               rM.Transform(Vector3D.Zero), m.Transform(new Vector3D(Length3, Length4, Length5)));
        }

        /// <summary>
        /// Yields four handles in the order diameter, Length3, Length2, Length1, with the diameter
        /// handle reporting the radius d. The three length handles all sit at the placed origin and
        /// differ only in the rotation vector passed through rM: none for Length3, 90 degrees about
        /// Z for Length2 (as for the diameter handle) and 90 degrees about Y for Length1.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var m = new Matrix4D(Rotation, Translation);
            var rM = new Matrix4D(Rotation, Vector3D.Zero);

            // The diameter handle edits the radius and sits at Y = -d on the round end (the corner
            // point v5), turned 90 degrees about Z.
            var d = Diameter / 2;


            // Diameter
            yield return new LinearHandleShapeDefinition(
                Aspect, 0, double.PositiveInfinity, d, "",
                rM.Transform(new Vector3D(0, 0, Helper.ToRad(90))),
                m.Transform(new Vector3D(Length3, -d + Length4, Length5))
                );
            // Length3
            yield return new LinearHandleShapeDefinition(
                Aspect, 0, double.PositiveInfinity, Length3, "",
                rM.Transform(Vector3D.Zero),
                m.Transform(Vector3D.Zero)
                );
            // Length2
            yield return new LinearHandleShapeDefinition(
                Aspect, 0, double.PositiveInfinity, Length2, "",
                rM.Transform(new Vector3D(0, 0, Helper.ToRad(90))),
                m.Transform(Vector3D.Zero)
                );
            // Length1
            yield return new LinearHandleShapeDefinition(
                Aspect, 0, double.PositiveInfinity, Length1, "",
                rM.Transform(new Vector3D(0, Helper.ToRad(90), 0)),
                m.Transform(Vector3D.Zero)
                );
        }

        /// <summary>
        /// Yields the eight points of the private overload in order v1 to v8: the four rectangle
        /// corners, then the bottom and top of the round end, then its +Angle2 and -Angle2 points.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Vector3D v1, v2, v3, v4, v5, v6, v7, v8;

            GetCornerPoints(out v1, out v2, out v3, out v4, out v5, out v6, out v7, out v8);

            yield return v1;
            yield return v2;
            yield return v3;
            yield return v4;
            yield return v5;
            yield return v6;
            yield return v7;
            yield return v8;
        }


        /// <summary>
        /// Computes all eight points in local space and places each with one Matrix4D. For v1 to v4
        /// the sign of the Angle1 term picks the side and the sign of Length1/2 picks bottom or
        /// top, so v1 is (-,-), v2 (+,-), v3 (-,+), v4 (+,+). Example with Angle1 = 0, Length1 = 4,
        /// Length2 = 6: v1 is (0, -2, -3) and v4 is (0, 2, 3) before the transform.
        /// </summary>
        private void GetCornerPoints(out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5, out Vector3D v6, out Vector3D v7,
                out Vector3D v8)
        {
            Matrix4D m = new Matrix4D(Rotation, Translation);

            v1 = m.Transform(new Vector3D(-Length2 / 2 * Math.Sin(Angle1), -Length1 / 2, -Length2 / 2 * Math.Cos(Angle1)));
            v2 = m.Transform(new Vector3D(Length2 / 2 * Math.Sin(Angle1), -Length1 / 2, Length2 / 2 * Math.Cos(Angle1)));
            v3 = m.Transform(new Vector3D(-Length2 / 2 * Math.Sin(Angle1), Length1 / 2, -Length2 / 2 * Math.Cos(Angle1)));
            v4 = m.Transform(new Vector3D(Length2 / 2 * Math.Sin(Angle1), Length1 / 2, Length2 / 2 * Math.Cos(Angle1)));

            var d = Diameter / 2;

            // v5 and v6 lie d below and above the round end's centre along local Y.
            v5 = m.Transform(new Vector3D(Length3, -d + Length4, Length5));
            v6 = m.Transform(new Vector3D(Length3, d + Length4, Length5));

            // v7/v8 are the round end's points along the Angle2-tilted direction, so the circle
            // tilt follows Angle2 here as it does in GetCircles.
            v7 = m.Transform(new Vector3D( Length3 + d * Math.Sin(Angle2), Length4, d * Math.Cos(Angle2) + Length5));
            v8 = m.Transform(new Vector3D(Length3 - d * Math.Sin(Angle2), Length4, -d * Math.Cos(Angle2) + Length5));
        }


        /// <summary>
        /// One midpoint per edge in GetEdges order, so twelve points; each edge polygon holds
        /// exactly two vertices.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            var edges = GetEdges();

            foreach (var e in edges)
            {
                yield return (e.Vertices[0] + e.Vertices[1]) / 2;
            }
        }

        /// <summary>
        /// Forwards the fields to the static builder with the Rotation and Translation components
        /// split out; quality goes in as the builder's edges argument.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            PseudoMesh mesh = PlaceEccentricTransitionElement(
                Angle1, Angle2, Diameter, Length1, Length2, Length3, Length4, Length5,
                Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z,
                quality, Color);
            return mesh;
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds the solid as a flat vertex list, three vertices per triangle, each given with its
        /// own normal and placed by the matrix inside VerticesAdd. With n = 36 each step around the
        /// circle is 360 / 36 = 10 degrees (PI / 18). The order of the VerticesAdd calls fixes the
        /// indices used at the end, so the blocks must stay in this order.
        /// </summary>
        public static PseudoMesh PlaceEccentricTransitionElement(double a1, double a2, double d1, double l1, double l2, double l3, double l4, double l5,
            double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            // The hard-coded indices 228 to 231 below equal 3 * (2n + 4) onward and only hold for
            // n = 36.
            const int n = 36;

            Matrix4D matr = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));

            PseudoMesh mesh = new PseudoMesh();

            // End cap: 36 triangles fanning from the round end's centre, with circle points at
            // cos(theta) along the Angle2 direction and -sin(theta) along Y; this fills indices 0
            // to 107, all with normal (1, 0, 0).
            for (int i = 0; i < n; i++)
            {
                mesh.VerticesAdd(new Vector3D(l3, l4, l5), new Vector3D(1, 0, 0), matr);
                mesh.VerticesAdd(new Vector3D(Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(1, 0, 0), matr);
                mesh.VerticesAdd(new Vector3D(Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(1, 0, 0), matr);
            }

            // Side surface in four quarters of 9 steps each. Here the circle is walked as
            // sin(theta) along the Angle2 direction and -cos(theta) along Y, so theta = 0 gives v5
            // at the bottom and theta = 90 degrees gives v7; each triangle joins two neighbouring
            // circle points to the corner v2 facing this quarter.
            for (int i = 0; i < (n / 4); i++)
            {
                mesh.VerticesAdd(new Vector3D(l2 / 2 * Math.Sin(a1), -l1 / 2, l2 / 2 * Math.Cos(a1)), new Vector3D(0, -l1 / 2, l2 / 2), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2), Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2)), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2), Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2)), matr);
            }


            // Second quarter, 90 to 180 degrees, runs from v7 up to v6 and fans from the top
            // corner v4.
            for (int i = (n / 4); i < (n / 2); i++)
            {
                mesh.VerticesAdd(new Vector3D(l2 / 2 * Math.Sin(a1), l1 / 2, l2 / 2 * Math.Cos(a1)), new Vector3D(0, l1 / 2, l2 / 2), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2), Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2)), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2), Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2)), matr);
            }
            // Third quarter, 180 to 270 degrees, runs from v6 to v8 and fans from v3.
            for (int i = (n / 2); i < 3 * (n / 4); i++)
            {
                mesh.VerticesAdd(new Vector3D(-l2 / 2 * Math.Sin(a1), l1 / 2, -l2 / 2 * Math.Cos(a1)), new Vector3D(0, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2), Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2)), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2), Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2)), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2), Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2)), matr);
            }
            // Last quarter, 270 to 360 degrees, runs from v8 back to v5 and fans from v1; after
            // the four quarters the list holds 216 vertices.
            for (int i = 3 * (n / 4); i < n; i++)
            {
                mesh.VerticesAdd(new Vector3D(-l2 / 2 * Math.Sin(a1), -l1 / 2, -l2 / 2 * Math.Cos(a1)), new Vector3D(0, -l1 / 2, -l2 / 2), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / (n / 2)) * (d1 / 2), Math.Sin(i * Math.PI / (n / 2)) * (d1 / 2)), matr);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / (n / 2)) * (d1 / 2), Math.Sin((i + 1) * Math.PI / (n / 2)) * (d1 / 2)), matr);
            }


            // Neighbouring quarter fans meet at one circle point but hang from different corners,
            // leaving a triangular gap at each of v5, v6, v8 and v7. These four triangles fill
            // them, e.g. v5 with v2 and v1 below, and take indices 216 to 227.
            mesh.VerticesAdd(new Vector3D(l3, -(d1 / 2) + l4, l5), new Vector3D(0, -1, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * l2 / 2, -l1 / 2, Math.Cos(a1) * l2 / 2), new Vector3D(0, -1, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2), new Vector3D(0, -1, 0), matr);

            mesh.VerticesAdd(new Vector3D(l3, d1 / 2 + l4, l5), new Vector3D(0, 1, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -l2 / 2, +l1 / 2, Math.Cos(a1) * -l2 / 2), new Vector3D(0, 1, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * l2 / 2, +l1 / 2, Math.Cos(a1) * l2 / 2), new Vector3D(0, 1, 0), matr);

            mesh.VerticesAdd(new Vector3D(Math.Sin(a2) * -(d1 / 2) + l3, l4, Math.Cos(a2) * -(d1 / 2) + l5), new Vector3D(0, 0, -1), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2), new Vector3D(0, 0, -1), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -l2 / 2, l1 / 2, Math.Cos(a1) * -l2 / 2), new Vector3D(0, 0, -1), matr);

            mesh.VerticesAdd(new Vector3D(Math.Sin(a2) * (d1 / 2) + l3, l4, Math.Cos(a2) * (d1 / 2) + l5), new Vector3D(0, 0, 1), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * l2 / 2, +l1 / 2, Math.Cos(a1) * l2 / 2), new Vector3D(0, 0, 1), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * l2 / 2, -l1 / 2, Math.Cos(a1) * l2 / 2), new Vector3D(0, 0, 1), matr);

            // Four vertices for the rectangle face, indices 228 to 231 in the order v3, v1, v4,
            // v2; they are not one triple, so the face is triangulated separately below.
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -l2 / 2, l1 / 2, Math.Cos(a1) * -l2 / 2), new Vector3D(-1, 0, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2), new Vector3D(-1, 0, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * l2 / 2, +l1 / 2, Math.Cos(a1) * l2 / 2), new Vector3D(-1, 0, 0), matr);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * l2 / 2, -l1 / 2, Math.Cos(a1) * l2 / 2), new Vector3D(-1, 0, 0), matr);

            // 2n + 4 = 76 triangles take consecutive vertex triples, covering the 36 cap, 36 side
            // and 4 gap triangles up to index 227.
            for (int i = 0; i < 2 * n + 4; i++)
            {
                mesh.TrianglesAdd(i * 3, i * 3 + 1, i * 3 + 2);
            }

            // Splits the rectangle face into v3, v1, v2 and v3, v2, v4, for 78 triangles in total.
            mesh.TrianglesAdd(228, 229, 231);
            mesh.TrianglesAdd(228, 231, 230);

            // Colors are set only when a color is given; with null the mesh is returned without a
            // SetColors call.
            if (color != null) mesh.SetColors((Color32)color);

            return mesh;
        }

        /// <summary>
        /// Emits one command whose fourteen numbers follow the parameter order of
        /// PlaceEccentricTransitionElement without its edges and color arguments, with both angles
        /// and all three rotation components converted to degrees.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return ShapeDefinition.CommandString(
                this.Aspect,
                "PlaceEccentricTransitionElement",
                new double[]
                {
                    Helper.ToDeg(Angle1),
                    Helper.ToDeg(Angle2),
                    Diameter,
                    Length1,
                    Length2,
                    Length3,
                    Length4,
                    Length5,
                    Helper.ToDeg(Rotation.X),
                    Helper.ToDeg(Rotation.Y),
                    Helper.ToDeg(Rotation.Z),
                    Translation.X,
                    Translation.Y,
                    Translation.Z
                }
            ); ;
        }

        public override int TriangleCount(int quality) => default(int);
    }
}
