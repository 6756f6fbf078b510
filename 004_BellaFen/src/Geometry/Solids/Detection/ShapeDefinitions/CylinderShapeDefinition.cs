/*
 * Describes a solid cylinder for shape detection, with its axis along local X from 0 to Length and
 * one Diameter for both ends. A private out-parameter helper maps eight rim points through the
 * Matrix4D built from Rotation and Translation. The edges, corner points and mid points are all
 * derived from that set. Mesh generation reuses the cone path with equal diameters. A separate
 * static factory builds an open cylinder as a rotational solid instead.
 */
using System;
using System.Collections.Generic;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using BellaFen.Algebra;
using System.Drawing;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class CylinderShapeDefinition : ShapeDefinition
    {
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }
        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }
        public override ShapeType ShapeType
        {
            get { return ShapeType.Cylinder; }
        }
        /// <summary>
        /// This is the full diameter shared by both ends; rim points sit Diameter / 2 from the
        /// axis.
        /// </summary>
        public readonly double Diameter;
        public readonly double Length;

        public override bool SupportsCircles => true;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Sets only geometry and Aspect; Visible, Color, Name and Path are not assigned here.
        /// </summary>
        public CylinderShapeDefinition(int aspect, double diameter, double length, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter = diameter;
            Length = length;
            Rotation = rotation;
            Translation = translation;
        }
        /// <summary>
        /// Takes the diameter from the body's Diameter1 and the length from its Length1.
        /// </summary>
        public CylinderShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Diameter = body.Diameter1;
            Length = body.Length1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }
        public override Colliders.Collider GetCollider()
        {
            return new CylinderCollider(this);
        }

        /// <summary>
        /// Yields both end rims with normals pointing outward along the rotated axis. Unlike the
        /// cone, there is no size threshold, so both circles are returned even when Diameter is 0.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            Vector3D normal = new Vector3D(1, 0, 0);
            var m_rot = new Matrix4D(Rotation, new Vector3D());
            normal = m_rot.Transform(normal);
            yield return new Circle3D(Translation, -normal, Diameter / 2);
            yield return new Circle3D(Translation + Length * normal, normal, Diameter / 2);
        }

        /// <summary>
        /// Yields the axis as the centre line, then four lines parallel to it. The pairs c1–c5
        /// through c4–c8 each join the same ±Y or ±Z rim point at the start and at the end.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            Vector3D c1, c2, c3, c4, c5, c6, c7, c8;

            GetCornerPoints(out c1, out c2, out c3, out c4, out c5, out c6, out c7, out c8);

            var trafo = new Matrix4D(Rotation, Translation);

            var cl1 = trafo.Transform(new Vector3D(0, 0, 0));
            var cl2 = trafo.Transform(new Vector3D(Length, 0, 0));

            yield return new Polygon3D(new[] { cl1, cl2 }, DetectionEdgeType.CenterLine);
            yield return new Polygon3D(new[] { c1, c5 });
            yield return new Polygon3D(new[] { c2, c6 });
            yield return new Polygon3D(new[] { c3, c7 });
            yield return new Polygon3D(new[] { c4, c8 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// Yields two linear handles, each with range 0 to positive infinity and an empty label.
        /// The first is for Diameter, on the start rim at local -Y, turned 90° about Z relative to
        /// the body rotation. The second is for Length, at Translation with the body rotation.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            // We will draw handles for each direction
            Matrix4D m_trafo = new Matrix4D(Rotation, Translation);
            Matrix4D m_rot = new Matrix4D(Rotation, new Vector3D());

            yield return new LinearHandleShapeDefinition(
                Aspect,
                0,
                double.PositiveInfinity,
                Diameter,
                "",
                (m_rot * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), new Vector3D())).Angles(),
                m_trafo.Transform(new Vector3D(0, -Diameter / 2, 0)));
            yield return new LinearHandleShapeDefinition(
                Aspect,
                0,
                double.PositiveInfinity,
                Length,
                "",
                Rotation,
                Translation);
        }

        /// <summary>
        /// Exposes the eight rim points in helper order: the four at the start (-Y, +Y, -Z, +Z),
        /// then the four at the end in the same order.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Vector3D c1, c2, c3, c4, c5, c6, c7, c8;
            GetCornerPoints(out c1, out c2, out c3, out c4, out c5, out c6, out c7, out c8);
            yield return c1;
            yield return c2;
            yield return c3;
            yield return c4;
            yield return c5;
            yield return c6;
            yield return c7;
            yield return c8;
        }

        /// <summary>
        /// For Diameter 2 and Length 5 with zero rotation and translation, c1 is (0, -1, 0) and c8
        /// is (5, 0, 1).
        /// </summary>
        private void GetCornerPoints(out Vector3D c1, out Vector3D c2, out Vector3D c3, out Vector3D c4, out Vector3D c5, out Vector3D c6, out Vector3D c7, out Vector3D c8)
        {
            var trafo = new Matrix4D(Rotation, Translation);
            c1 = new Vector3D(trafo.Transform(new Vector3D(0, -Diameter / 2, 0)));
            c2 = new Vector3D(trafo.Transform(new Vector3D(0, +Diameter / 2, 0)));
            c3 = new Vector3D(trafo.Transform(new Vector3D(0, 0, -Diameter / 2)));
            c4 = new Vector3D(trafo.Transform(new Vector3D(0, 0, +Diameter / 2)));

            c5 = new Vector3D(trafo.Transform(new Vector3D(Length, -Diameter / 2, 0)));
            c6 = new Vector3D(trafo.Transform(new Vector3D(Length, +Diameter / 2, 0)));
            c7 = new Vector3D(trafo.Transform(new Vector3D(Length, 0, -Diameter / 2)));
            c8 = new Vector3D(trafo.Transform(new Vector3D(Length, 0, +Diameter / 2)));
        }

        /// <summary>
        /// Yields eleven points: the start centre, the axis middle at Length / 2 and the end
        /// centre, followed by the eight rim points. For example, Length 8 puts the middle at local
        /// x = 4.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            var trafo = new Matrix4D(Rotation, Translation);
            yield return new Vector3D(trafo.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(trafo.Transform(new Vector3D(Length / 2, 0, 0)));
            yield return new Vector3D(trafo.Transform(new Vector3D(Length, 0, 0)));

            foreach (var p in GetCornerPoints())
                yield return p;
        }

        /// <summary>
        /// Passes quality as the edge count and always requests caps.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceCylinder(Diameter, Length, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, true, Color);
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
        /// Delegates to PlaceCone with both diameters equal, so the offset computed there is (d1 -
        /// d1) / 2 = 0.
        /// </summary>
        public static PseudoMesh PlaceCylinder(double d1, double l1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, bool showCaps, Color32? color)
        {
            return ConeShapeDefinition.PlaceCone(d1, d1, l1, rx, ry, rz, tx, ty, tz, edges, showCaps, color);
        }

        /// <summary>
        /// Returns a RotationalSolidShapeDefinition rather than a cylinder shape, with aspect
        /// passed as its axis argument. The profile is one segment at radius diameter / 2 running
        /// from 0 to -length, swept through a full 2π turn with one extrusion. For diameter 4 and
        /// length 10 the profile runs from (0, 2) to (-10, 2), and no segment joins it to the axis.
        /// </summary>
        public  static ShapeDefinition CreateNoCapCylinder(int aspect, double diameter, double length, Vector3D rotation, Vector3D translation)
        {
            int axis = aspect;
            int extrusions = 1;
            double sweepAngle = 2 * Math.PI;
            List<Vector2D> profile = new List<Vector2D>();
            profile.Add(new Vector2D(0, diameter / 2));
            profile.Add(new Vector2D(-length, diameter / 2));
            return new RotationalSolidShapeDefinition(axis, extrusions, sweepAngle, profile, rotation, translation);
        }

        /// <summary>
        /// Emits one PlaceCylinder command with diameter and length, rotation converted from
        /// radians to degrees, and translation unchanged.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return ShapeDefinition.CommandString(
                Aspect,
                "PlaceCylinder",
                Diameter,
                Length,
                Helper.ToDeg(Rotation.X),
                Helper.ToDeg(Rotation.Y),
                Helper.ToDeg(Rotation.Z),
                Translation.X,
                Translation.Y,
                Translation.Z);
        }

        /// <summary>
        /// Uses the same estimate as the cone, four triangles per quality step; for example,
        /// quality 16 gives 64.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return quality * 4;
        }
    }
}
