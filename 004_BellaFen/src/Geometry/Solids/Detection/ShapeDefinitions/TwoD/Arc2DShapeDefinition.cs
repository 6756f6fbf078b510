/*
 * Describes a 2D circular arc of a given radius that starts on local X and sweeps Angle radians,
 * placed by a rotation and a translation. It is built from explicit values or from a Body's Angle1
 * and Radius1. CommandString renders a PlaceArc2D command with angles in degrees, and GetPath
 * samples the arc. The shape reports handle support but yields no angular or linear handles of its
 * own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

#nullable enable

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD {
    public class Arc2DShapeDefinition: ShapeDefinition {
        public readonly double Angle;
        public readonly double Radius;


        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.Arc2D;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;


        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }


        /// <summary>
        /// Only a Z rotation is taken, and the translation gets Z = 0.
        /// </summary>
        public Arc2DShapeDefinition(int aspect, double angle, double radius, double rotation, Vector2D translation) {
            Aspect = aspect;
            Angle = angle;
            Radius = radius;
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X, translation.Y, 0);
        }


        public Arc2DShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle = body.Angle1;
            Radius = body.Radius1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }


        public override IEnumerable<string> CommandString() {
            // Arguments go out in a fixed order: the angle, the radius, the three rotation
            // components, then the three translation components. Angles are in degrees and lengths
            // are as stored.
            yield return CommandString(Aspect, "PlaceArc2D", Helper.ToDeg(Angle), Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
            yield break;
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
            yield break;
        }
        /// <summary>
        /// The arc is sampled from its start to its end, with more steps for a larger angle and a
        /// higher quality, as AngularHandle2D samples its arc.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality) {
            var matrix = new Matrix4D(Rotation, Translation);
            // The floor of one step keeps the division in the loop away from zero, even for a zero
            // angle. For example, quality 24 and Angle pi/2 give round(24 * 0.25 * 1.5) = 9 steps,
            // which is 10 points.
            var steps = (int) Math.Max(Math.Round(quality * Angle / (2 * Math.PI) * 1.5), 1);
            for (var i = 0; i <= steps; i++) {
                // Points are scaled by Radius, so with Radius 2 the last point is (2 cos Angle, 2
                // sin Angle) before the transform.
                var point = matrix.Transform(new Vector3D(Math.Cos(i * Angle / steps) * Radius, Math.Sin(i * Angle / steps) * Radius));

                yield return new Vector2D(point.X, point.Y);
            }
        }
        /// <summary>
        /// Reports no triangles, in line with SupportsMeshGeneration being false.
        /// </summary>
        public override int TriangleCount(int quality) { return 0; }
        public override Colliders.Collider GetCollider() { return new Arc2DCollider(this); }
    }
}
