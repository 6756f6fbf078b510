/*
 * Describes a 2D elliptical arc between two angles, placed by a rotation about Z and a
 * translation. It is built from explicit values or from a Body's Angle1, Angle2, Radius1 and
 * Diameter1. CommandString renders a PlaceEllipticalArc2D command with angles in degrees, and
 * GetPath samples the arc through a matrix built from Rotation and Translation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

#nullable enable

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD {
    public class EllipticalArc2DShapeDefinition: ShapeDefinition {
        public readonly double Angle1;
        public readonly double Angle2;
        public readonly double Radius;
        public readonly double Diameter;


        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.EllipticalArc2D;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        /// <summary>
        /// Getter-only and assigned in neither constructor, so it reads false.
        /// </summary>
        public override bool SupportsCenter { get; }


        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }


        public EllipticalArc2DShapeDefinition(int aspect, double angle1, double angle2, double radius, double diameter, double rotation, Vector2D translation) {
            Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Diameter = diameter;
            Radius = radius;
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X, translation.Y, 0);
        }


        public EllipticalArc2DShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle1 = body.Angle1;
            Radius = body.Radius1;
            Angle2 = body.Angle2;
            Diameter = body.Diameter1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }


        public override IEnumerable<string> CommandString() {
            // Diameter goes out before Radius here, which is the reverse of the constructor's
            // parameter order. Both angles are converted to degrees.
            yield return CommandString(Aspect, "PlaceEllipticalArc2D", Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Diameter, Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }
        /// <summary>
        /// The ellipse, Radius along local X and Diameter / 2 along local Y, is sampled from Angle1
        /// to Angle2 as Arc2D samples its arc.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality) {
            var matrix = new Matrix4D(Rotation, Translation);
            // The step count follows the span Angle2 - Angle1. A span of pi at quality 24 gives 18
            // steps. A zero or negative span rounds below one, so it still gets one step, and the
            // path runs straight from Angle1 to Angle2 as two points.
            var steps = (int) Math.Max(Math.Round(quality * (Angle2 - Angle1) / (2 * Math.PI) * 1.5), 1);
            for (var i = 0; i <= steps; i++) {
                // Linear interpolation, so i = 0 lands exactly on Angle1 and i = steps lands
                // exactly on Angle2.
                var angle = Angle1 + i * (Angle2 - Angle1) / steps;
                var point = matrix.Transform(new Vector3D(Math.Cos(angle) * Radius, Math.Sin(angle) * Diameter / 2));

                yield return new Vector2D(point.X, point.Y);
            }
        }
        public override Colliders.Collider GetCollider() { return new EllipticalArc2DCollider(this); }
    }
}
