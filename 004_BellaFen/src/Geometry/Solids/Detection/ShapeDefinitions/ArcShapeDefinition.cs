/*
 * Describes an arc by sweep angle in radians and radius, placed by rotation and translation. The
 * mesh and the handles reuse the torus code with a fixed 0.01 tube. Snap data comes from the local
 * arc geometry: the arc starts at the local origin heading along +X and bends toward +Y around a
 * centre at (0, R, 0).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class ArcShapeDefinition : ShapeDefinition
    {
        public readonly double Angle;

        public readonly double Radius;
        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.Arc;

        public override Algebra.Vector3D Rotation { get; set; }

        public override Algebra.Vector3D Translation { get; set; }
        public override bool SupportsCircles => true;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public ArcShapeDefinition(int aspect,
            double angle, double radius, Vector3D rotation, Vector3D translation)
        {
            this.Aspect = aspect;
            this.Angle = angle;
            this.Radius = radius;
            this.Rotation = rotation;
            this.Translation = translation;
        }

        public ArcShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            // Unlike the explicit constructor, this one also copies Visible, Name, Path and Color.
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

     
        public override IEnumerable<string> CommandString()
        {
            // Angle and the three rotations go out in degrees; the radius and translation go out
            // unchanged.
            yield return CommandString(Aspect, "PlaceArc", Helper.ToDeg(Angle), Radius, Helper.ToDeg(Rotation.X),
                Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // Only open arcs get circles; a sweep of 2π or more yields none. Each end gets a
            // 0.005-radius circle. The start normal is -X rotated, and the end normal is the
            // tangent (cos A, sin A, 0) rotated. With A = π/2 and R = 2, the end sits locally at
            // (2, 2, 0) with normal (0, 1, 0), and the translation is added after rotating.
            if (Angle < 2 * Math.PI)
            {
                Vector3D normal = new Vector3D(1, 0, 0);
                Matrix4D matrix = new Matrix4D(Rotation, new Vector3D());
                normal = matrix.Transform(normal);
                yield return new Circle3D(Translation, -normal, 0.005);
                Vector3D target = new Vector3D(Math.Sin(Angle) * Radius, -Math.Cos(Angle) * Radius + Radius, 0);
                target = matrix.Transform(target);
                Vector3D targetnormal = new Vector3D(Math.Cos(Angle), Math.Sin(Angle), 0);
                targetnormal = matrix.Transform(targetnormal);
                yield return new Circle3D(target + Translation, targetnormal, 0.005);
            }
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            // Yields the start, the end and the point where the two end tangents meet, at
            // tan(A/2)*R on the local X axis: A = π/2 and R = 2 give (2, 0, 0). Near A = π the
            // tangent grows without bound, so once |tan| reaches 100 the third point falls back to
            // the start.
            Matrix4D matrix = new Matrix4D(Rotation, this.Translation);
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(
                matrix.Transform(new Vector3D(Math.Sin(Angle) * this.Radius, this.Radius - Math.Cos(Angle) * this.Radius, 0.0)));
            var halfAngle = Angle / 2.0;
            double xc = 0;
            if (Math.Abs(Math.Tan(halfAngle)) < 100)
            {
                xc = Math.Tan(halfAngle) * this.Radius;
            }
            yield return new Vector3D(
                matrix.Transform(new Vector3D(xc, 0, 0)));
        }

        /// <summary>
        /// The arc is drawn as a thin torus (see GetMesh), so it takes the torus's angle handle.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            return new TorusShapeDefinition(Aspect, Angle, 0.01, Radius, Rotation, Translation).GetAngularHandles();
        }

        /// <summary>
        /// The torus's radius handle; its first handle, the tube diameter, is fixed for an arc.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            return new TorusShapeDefinition(Aspect, Angle, 0.01, Radius, Rotation, Translation).GetLinearHandles().Skip(1);
        }

        public override PseudoMesh GetMesh(int quality)
        {
            return TorusShapeDefinition.PlaceTorus(Angle, 0.01, Radius, Rotation.X,
                Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color, false);
        }

        public override int TriangleCount(int quality)
        {
            // For quality 9 this gives 9*18 + 18 = 180.
            return quality * 2 * quality + 2 * quality;
        }

        public override Collider GetCollider()
        {
            return new ArcCollider(this);
        }
    }
}
