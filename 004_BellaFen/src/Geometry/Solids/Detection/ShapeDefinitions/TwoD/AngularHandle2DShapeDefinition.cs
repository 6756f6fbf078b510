/*
 * Describes a 2D angular handle: an arc of the unit circle that starts on local X and spans a set
 * angle, placed by a rotation about Z and a translation, with the angle's minimum, maximum and
 * parameter formula kept alongside. It is built either from explicit values or from a Body, where
 * the angle comes from the numeric value of the body's parameter. GetPath samples the arc through
 * a matrix built from Rotation and Translation. Every Supports flag is false, and the collider is
 * created without any reference to the shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

#nullable enable

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD {
    public class AngularHandle2DShapeDefinition: ShapeDefinition {
        public readonly double GlobalScale;
        public readonly double Angle1Maximum;
        public readonly double Angle1Minimum;
        public readonly string UsesParameter;

        /// <summary>
        /// Arc span in radians, measured from local X; both GetPath's step count and its end point
        /// derive from it.
        /// </summary>
        private readonly double _angle;


        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.AngularHandle2D;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;


        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }


        /// <summary>
        /// The scalar rotation becomes a rotation about Z only, and the translation gets Z = 0, so
        /// the shape stays in the XY plane.
        /// </summary>
        public AngularHandle2DShapeDefinition(int aspect, double angle1Minimum, double angle1Maximum, double angle, string usesParameter, double rotation, Vector2D translation) {
            Aspect = aspect;
            Angle1Maximum = angle1Maximum;
            Angle1Minimum = angle1Minimum;
            UsesParameter = usesParameter;
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X, translation.Y, 0);
            _angle = angle;
        }


        public AngularHandle2DShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Angle1Maximum = body.Angle1Maximum;
            Angle1Minimum = body.Angle1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            _angle = Helper.ToDouble(body.UsesParameter.NumericValue);
            Rotation = body.Rotation;
            Translation = body.Translation;
        }


        public override IEnumerable<Vector2D> GetPath(int quality) {
            // Maps each unit-circle point into place, and only the X and Y of the result are
            // returned.
            var matrix = new Matrix4D(Rotation, Translation);
            // The step count grows with the angle and the quality, with at least one step. For
            // example, quality 24 and an angle of pi gives round(24 * 0.5 * 1.5) = 18 steps.
            var steps = (int) Math.Max(Math.Round(quality * _angle / (2 * Math.PI) * 1.5), 1);
            for (var i = 0; i <= steps; i++) {
                // Each point lies on the unit circle, one step further along the angle, so the
                // last point lies at the whole angle.
                var point = matrix.Transform(new Vector3D(Math.Cos(i * _angle / steps), Math.Sin(i * _angle / steps)));

                yield return new Vector2D(point.X, point.Y);
            }
        }
        /// <summary>
        /// The collider is built with no arguments, so it holds nothing from this shape.
        /// </summary>
        public override Colliders.Collider GetCollider() { return new AngularHandleCollider(); }
    }
}
