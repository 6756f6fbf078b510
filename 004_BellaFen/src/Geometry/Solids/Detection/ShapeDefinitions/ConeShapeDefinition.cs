/*
 * Describes a straight cone or frustum for shape detection. Its axis runs along local X from 0 to
 * Length, with Diameter1 at the start and Diameter2 at the end. Each geometric query builds a
 * Matrix4D from Rotation (in radians) and Translation and maps local points through it, so
 * circles, edges, handles and points all share one placement. Mid points are derived from
 * GetEdges. Mesh generation goes through PlaceCone, which the cylinder also calls with equal
 * diameters.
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
    public class ConeShapeDefinition : ShapeDefinition
    {
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }
        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }
        public override ShapeType ShapeType
        {
            get { return ShapeType.Cone; }
        }
        /// <summary>
        /// These are full diameters, not radii: every query halves them to place rim points. A
        /// value below 0.001 is treated as a pointed end.
        /// </summary>
        public readonly double Diameter1;
        public readonly double Diameter2;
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
        /// Sets only geometry and Aspect. Visible, Color, Name and Path are assigned only by the
        /// constructor that takes a Body.
        /// </summary>
        public ConeShapeDefinition(int aspect, double diameter1, double diameter2, double length, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter1 = diameter1;
            Diameter2 = diameter2;
            Length = length;
            Rotation = rotation;
            Translation = translation;
        }
        /// <summary>
        /// Takes the end diameters from the body's Diameter1 and Diameter2, and the cone length
        /// from its Length1.
        /// </summary>
        public ConeShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Diameter1 = body.Diameter1;
            Diameter2 = body.Diameter2;
            Length = body.Length1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }
        public override Colliders.Collider GetCollider()
        {
            return new ConeCollider(this);
        }

        /// <summary>
        /// Only the rotation is applied to the normal, since a direction must not pick up the
        /// translation. The start rim's normal points back along the axis and the end rim's points
        /// forward.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            Vector3D normal = new Vector3D(1, 0, 0);
            var m_rot = new Matrix4D(Rotation, new Vector3D());
            normal = m_rot.Transform(normal);
            // An end narrower than 0.001 is a tip and gives no circle. A full cone therefore
            // yields one circle and a frustum yields two.
            if (Diameter1 >= 0.001)
                yield return new Circle3D(Translation, -normal, Diameter1 / 2);
            if (Diameter2 >= 0.001)
                yield return new Circle3D(Translation + Length * normal, normal, Diameter2 / 2);
        }

        /// <summary>
        /// Yields five segments: the axis, tagged as the centre line, then four generator lines
        /// joining matching rim points at local ±Y and ±Z on the two ends. When Diameter2 is 0, all
        /// four generators meet at the axis end point.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            var trafo = new Matrix4D(Rotation, Translation);

            var centerLine1 = trafo.Transform(new Vector3D(0, 0, 0));
            var corner00 = trafo.Transform(new Vector3D(0, -Diameter1 / 2, 0));
            var corner01 = trafo.Transform(new Vector3D(0, +Diameter1 / 2, 0));
            var corner02 = trafo.Transform(new Vector3D(0, 0, -Diameter1 / 2));
            var corner03 = trafo.Transform(new Vector3D(0, 0, +Diameter1 / 2));

            var centerLine2 = trafo.Transform(new Vector3D(Length, 0, 0));
            var corner10 = trafo.Transform(new Vector3D(Length, -Diameter2 / 2, 0));
            var corner11 = trafo.Transform(new Vector3D(Length, +Diameter2 / 2, 0));
            var corner12 = trafo.Transform(new Vector3D(Length, 0, -Diameter2 / 2));
            var corner13 = trafo.Transform(new Vector3D(Length, 0, +Diameter2 / 2));

            yield return new Polygon3D(new[] { centerLine1, centerLine2 }, DetectionEdgeType.CenterLine);
            yield return new Polygon3D(new[] { corner00, corner10 });
            yield return new Polygon3D(new[] { corner01, corner11 });
            yield return new Polygon3D(new[] { corner02, corner12 });
            yield return new Polygon3D(new[] { corner03, corner13 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// Yields three linear handles, each with range 0 to positive infinity and an empty label.
        /// There is one per end diameter, placed on that end's rim point at local -Y, and one for
        /// Length at the start centre.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            // We will draw handles for each direction
            Matrix4D m_trafo = new Matrix4D(Rotation, Translation);
            Matrix4D m_rot = new Matrix4D(Rotation, new Vector3D());

            // The diameter handle's frame is the body rotation combined with a 90° turn about Z.
            // Its angles therefore differ from those of the length handle, which uses Rotation as
            // is.
            yield return new LinearHandleShapeDefinition(
                Aspect,
                0,
                double.PositiveInfinity,
                Diameter1,
                "",
                (m_rot * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), new Vector3D())).Angles(),
                m_trafo.Transform(new Vector3D(0, -Diameter1 / 2, 0)));
            yield return new LinearHandleShapeDefinition(
                Aspect,
                0,
                double.PositiveInfinity,
                Diameter2,
                "",
                (m_rot * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), new Vector3D())).Angles(),
                m_trafo.Transform(new Vector3D(Length, -Diameter2 / 2, 0)));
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
        /// Only tips count as corners: each end narrower than 0.001 yields its axis point. A
        /// frustum yields nothing, and a cone with Diameter2 of 0 yields the single point at local
        /// (Length, 0, 0).
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Matrix4D m_trafo = new Matrix4D(Rotation, Translation);
            if (Diameter1 < 0.001)
                yield return new Vector3D(m_trafo.Transform(new Vector3D(0, 0, 0)));
            if (Diameter2 < 0.001)
                yield return new Vector3D(m_trafo.Transform(new Vector3D(Length, 0, 0)));
        }

        /// <summary>
        /// For a cone of Length 10, the centre-line midpoint is the axis point at local x = 5.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            // The middles of the edges, the centre line included.
            foreach (Polygon3D edge in GetEdges())
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
        }
        
        /// <summary>
        /// Passes quality to PlaceCone as its edge count and always requests caps.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceCone(Diameter1, Diameter2, Length, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, true, Color);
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
        /// Maps the cone onto the eccentric cone builder, passing (d1 - d2) / 2 in two argument
        /// slots. For d1 = 10 and d2 = 4 that value is 3.
        /// </summary>
        public static PseudoMesh PlaceCone(double d1, double d2, double l1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, bool showCaps, Color32? color)
        {
            return EccentricCircularConeShapeDefinition.PlaceEccentricCircularCone(0, 0, d1, d2, 1, 1, l1, (d1 - d2) / 2, (d1 - d2) / 2, rx, ry, rz, tx, ty, tz, edges, showCaps, color);
        }      

        /// <summary>
        /// Emits one PlaceCone command with both diameters and the length, rotation converted from
        /// radians to degrees, and translation unchanged.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return ShapeDefinition.CommandString(
                Aspect, 
                "PlaceCone",
                Diameter1,
                Diameter2,
                Length,
                Helper.ToDeg(Rotation.X),
                Helper.ToDeg(Rotation.Y),
                Helper.ToDeg(Rotation.Z),
                Translation.X,
                Translation.Y,
                Translation.Z);
        }

        /// <summary>
        /// Estimates four triangles per quality step; for example, quality 32 gives 128.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return quality * 4;
        }
    }
}
