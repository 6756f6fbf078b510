/*
 * Describes a sphere of Diameter, centred at Translation and oriented by Rotation, for detection
 * and display. From these values it derives three circles, one linear handle for the diameter, the
 * centre as a corner point, six surface points on the rotated axes as mid points, and a mesh. The
 * mesh is delegated to SphericalSegmentShapeDefinition.PlaceSphericalSegment with a full turn.
 * CommandString writes the same values as a "PlaceSphere" command.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class SphereShapeDefinition : ShapeDefinition
    {
        public readonly double Diameter;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }
        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Sphere;
        public override bool SupportsCircles => true;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => true;


        // Constructor
        public SphereShapeDefinition(int aspect, double diameter, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter = diameter;
            Rotation = rotation;
            Translation = translation;
        }

        // Constructor
        public SphereShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            // Info
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;

            // Values
            Diameter = body.Diameter1;

            // Spatial information
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new SphereCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // Early break
            if (Diameter < 0.01) yield break;

            // Create the rotation matrix.
            var matrix = new Matrix4D(Rotation, default);

            // Normals
            var normalX = matrix.Transform(new Vector3D(1, 0, 0));
            var normalY = matrix.Transform(new Vector3D(0, 1, 0));
            var normalZ = matrix.Transform(new Vector3D(0, 0, 1));
            var radius = Diameter / 2;

            // Return
            yield return new Circle3D(Translation, normalX, radius);
            yield return new Circle3D(Translation, normalY, radius);
            yield return new Circle3D(Translation, normalZ, radius);
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            // The handle carries the diameter as its value and sits on the surface point at
            // -radius along the rotated local X axis.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter, string.Empty,
                Rotation, matrix.Transform(new Vector3D(-Diameter / 2, 0, 0)));
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            // Transforming the origin gives the translation, so the single corner point is the
            // centre.
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            // Create the transform matrix.
            var matrix = new Matrix4D(Rotation, Translation);
            // The 2f literal is promoted to double, so radius keeps double precision.
            var radius = Diameter / 2f;

            // The points are at ±radius on each rotated local axis, in X, Y, Z order with the
            // negative end first.
            yield return new Vector3D(matrix.Transform(new Vector3D(-radius, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(radius, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, -radius, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, radius, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, -radius)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, radius)));
        }

        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceSphere(
                Diameter,
                Rotation.X,
                Rotation.Y,
                Rotation.Z,
                Translation.X,
                Translation.Y,
                Translation.Z,
                quality,
                Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            return Translation;
        }

        public static PseudoMesh PlaceSphere(double d1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            // Passes -90° and 90° in radians, a full turn of 2π, and the diameter together with
            // half of it; quality is passed on as the edges count.
            return SphericalSegmentShapeDefinition.PlaceSphericalSegment(
                -90.0.ToRad(),
                90.0.ToRad(),
                2 * Math.PI,
                d1,
                d1 / 2,
                rx,
                ry,
                rz,
                tx,
                ty,
                tz,
                edges,
                color);
        }

        public override IEnumerable<string> CommandString()
        {
            // Create the double array.
            var doubles = new double[7];
            doubles[0] = Diameter;
            doubles[1] = Rotation.X.ToDeg();
            doubles[2] = Rotation.Y.ToDeg();
            doubles[3] = Rotation.Z.ToDeg();
            doubles[4] = Translation.X;
            doubles[5] = Translation.Y;
            doubles[6] = Translation.Z;

            // Return the command string.
            yield return ShapeDefinition.CommandString(Aspect, "PlaceSphere", doubles);
        }

        public override int TriangleCount(int quality)
        {
            // Grows with the square of quality; quality 10 gives 200.
            return 2 * quality * quality;
        }
    }
}
