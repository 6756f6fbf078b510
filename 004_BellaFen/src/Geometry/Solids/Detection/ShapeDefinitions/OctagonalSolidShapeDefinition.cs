/*
 * Describes an extruded regular octagon: Length1 is its extent along local X, and Length4 is the
 * side length of the cross-section in the YZ plane, placed by Rotation and Translation. The
 * private GetCornerPoints computes sixteen world-space corners, eight on the face at x = 0 and
 * eight at x = Length1. GetEdges, the public GetCornerPoints and, through the edges, GetMidPoints
 * all build on them. The mesh is delegated to CylinderShapeDefinition.PlaceCylinder with eight
 * sides, and two linear handles carry the two lengths.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class OctagonalSolidShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Extent along local X: the two corner faces lie at x = 0 and x = Length1.
        /// </summary>
        public readonly double Length1;

        /// <summary>
        /// Side length of the octagonal cross-section, as the corner coordinates below work out.
        /// </summary>
        public readonly double Length4;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.OctagonalSolid;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public OctagonalSolidShapeDefinition(int aspect, double length1, double length4, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length4 = length4;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies Visible, Color, Name and Path along with Aspect, the two lengths and the
        /// placement straight from the body.
        /// </summary>
        public OctagonalSolidShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length4 = body.Length4;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new OctagonalSolidCollider(this);
        }

        /// <summary>
        /// This is not an iterator, so it throws as soon as it is called.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Yields 25 world-space segments in order: first the centre line from local (0,0,0) to
        /// (Length1,0,0), tagged CenterLine. Then come eight lengthwise edges, the axis-parallel
        /// sides of both faces, and the diagonal sides of both faces.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            GetCornerPoints(out Vector3D o000, out Vector3D o010, out Vector3D o100, out Vector3D o110, out Vector3D io001, out Vector3D io011, out Vector3D io101, out Vector3D io111, out Vector3D i000, out Vector3D i010, out Vector3D i100, out Vector3D i110, out Vector3D o001, out Vector3D o011, out Vector3D o101, out Vector3D o111);
            
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Vector3D center = matrix.Transform(new Vector3D(0,0,0));
            Vector3D centerEnd = matrix.Transform(new Vector3D(Length1, 0, 0));
            yield return new Polygon3D(new[] { center, centerEnd }, DetectionEdgeType.CenterLine);

            // Each lengthwise edge joins a corner at x = 0 to the corner at x = Length1 that has
            // the same y and z.
            yield return new Polygon3D(new[] { o000, i000 });
            yield return new Polygon3D(new[] { o010, i010 });
            yield return new Polygon3D(new[] { o100, i100 });
            yield return new Polygon3D(new[] { o110, i110 });
            yield return new Polygon3D(new[] { io001, o001 });
            yield return new Polygon3D(new[] { io011, o011 });
            yield return new Polygon3D(new[] { io101, o101 });
            yield return new Polygon3D(new[] { io111, o111 });

            // These are the four sides on each face that run parallel to Y or Z, at the extremes
            // of z or y.
            yield return new Polygon3D(new[] { o000, o010 });
            yield return new Polygon3D(new[] { o100, o110 });
            yield return new Polygon3D(new[] { io001, io011 });
            yield return new Polygon3D(new[] { io101, io111 });

            yield return new Polygon3D(new[] { i000, i010 });
            yield return new Polygon3D(new[] { i100, i110 });
            yield return new Polygon3D(new[] { o001, o011 });
            yield return new Polygon3D(new[] { o101, o111 });

            // Diagonal sides on the x = 0 face join, for example, (y, z) = (-Length4/2, -h) to
            // (-h, -Length4/2), where h is defined in GetCornerPoints. Each of these sides is also
            // Length4 long.
            yield return new Polygon3D(new[] { o000, io001 });
            yield return new Polygon3D(new[] { o010, io101 });
            yield return new Polygon3D(new[] { o100, io011 });
            yield return new Polygon3D(new[] { o110, io111 });

            yield return new Polygon3D(new[] { i000, o001 });
            yield return new Polygon3D(new[] { i010, o101 });
            yield return new Polygon3D(new[] { i100, o011 });
            yield return new Polygon3D(new[] { i110, o111 });
        }

        /// <summary>
        /// Returns an empty sequence rather than throwing, even though SupportsHandles is true.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// The first handle carries Length1 at the shape's own rotation and translation.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            Algebra.Matrix4D matrix = new Algebra.Matrix4D(Rotation, Translation);
            Algebra.Matrix4D rotationMatrix = new Algebra.Matrix4D(Rotation, Vector3D.Zero);
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty, Rotation, Translation);
            // The second handle's orientation composes the rotation-only matrix, whose translation
            // is zero so it does not shift position, with a 90° turn about Z, converted back to
            // angles. It is anchored at the same local point that GetCornerPoints uses for o000.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length4, string.Empty, (rotationMatrix * new Algebra.Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, -Length4 / 2d,-Length4 / 2d - Length4 * Math.Sqrt(2) / 2d)));
        }

        /// <summary>
        /// The order is fixed: the eight x = 0 corners first, then the eight at x = Length1.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out Vector3D o000, out Vector3D o010, out Vector3D o100, out Vector3D o110, out Vector3D io001, out Vector3D io011, out Vector3D io101, out Vector3D io111, out Vector3D i000, out Vector3D i010, out Vector3D i100, out Vector3D i110, out Vector3D o001, out Vector3D o011, out Vector3D o101, out Vector3D o111);
            yield return o000;
            yield return o010;
            yield return o100;
            yield return o110;
            yield return io001;
            yield return io011;
            yield return io101;
            yield return io111;
            yield return i000;
            yield return i010;
            yield return i100;
            yield return i110;
            yield return o001;
            yield return o011;
            yield return o101;
            yield return o111;
        }

        /// <summary>
        /// With h = Length4/2 + Length4·√2/2, the corners in the YZ plane are (±Length4/2, ±h) and
        /// (±h, ±Length4/2), a regular octagon with side Length4. For Length4 = 2, h ≈ 2.414, and
        /// the diagonal side from (1, 2.414) to (2.414, 1) has length √(1.414² + 1.414²) = 2.
        /// </summary>
        private void GetCornerPoints(out Vector3D o000, out Vector3D o010, out Vector3D o100, out Vector3D o110, out Vector3D io001, out Vector3D io011, out Vector3D io101, out Vector3D io111, out Vector3D i000, out Vector3D i010, out Vector3D i100, out Vector3D i110, out Vector3D o001, out Vector3D o011, out Vector3D o101, out Vector3D o111)
        {
            Algebra.Matrix4D matrix = new Algebra.Matrix4D(Rotation, Translation);
            o000 = matrix.Transform(new Vector3D(0, -Length4 / 2d, -Length4 / 2d - Length4 * Math.Sqrt(2) / 2d));
            o010 = matrix.Transform(new Vector3D(0, Length4 / 2d, -Length4 / 2d - Length4 * Math.Sqrt(2) / 2d));
            o100 = matrix.Transform(new Vector3D(0, -Length4 / 2d, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d));
            o110 = matrix.Transform(new Vector3D(0, Length4 / 2d, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d));
            io001 = matrix.Transform(new Vector3D(0, -Length4 / 2d- Length4 * Math.Sqrt(2) / 2d, -Length4 / 2d));
            io011 = matrix.Transform(new Vector3D(0, -Length4 / 2d- Length4 * Math.Sqrt(2) / 2d, +Length4 / 2d));
            io101 = matrix.Transform(new Vector3D(0, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d, -Length4 / 2d));
            io111 = matrix.Transform(new Vector3D(0, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d, Length4 / 2d));

            // The far face repeats the same eight (y, z) pairs at x = Length1.
            i000 = matrix.Transform(new Vector3D(Length1, -Length4 / 2d, -Length4 / 2d - Length4 * Math.Sqrt(2) / 2d));
            i010 = matrix.Transform(new Vector3D(Length1, Length4 / 2d, -Length4 / 2d - Length4 * Math.Sqrt(2) / 2d));
            i100 = matrix.Transform(new Vector3D(Length1, -Length4 / 2d, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d));
            i110 = matrix.Transform(new Vector3D(Length1, Length4 / 2d, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d));
            o001 = matrix.Transform(new Vector3D(Length1, -Length4 / 2d - Length4 * Math.Sqrt(2) / 2d, -Length4 / 2d));
            o011 = matrix.Transform(new Vector3D(Length1, -Length4 / 2d - Length4 * Math.Sqrt(2) / 2d, +Length4 / 2d));
            o101 = matrix.Transform(new Vector3D(Length1, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d, -Length4 / 2d));
            o111 = matrix.Transform(new Vector3D(Length1, Length4 / 2d + Length4 * Math.Sqrt(2) / 2d, Length4 / 2d));

        }

        /// <summary>
        /// Averages the endpoints of every edge, centre line included, so it yields 25 points. The
        /// first is the transformed point (Length1/2, 0, 0).
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (Polygon3D edge in GetEdges())
            {
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2d;
            }
        }

        /// <summary>
        /// quality is forwarded as the edges argument of PlaceOctagonalSolid.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceOctagonalSolid(Length1, Length4, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        /// <summary>
        /// Passes PlaceCylinder a fixed side count of 8. The first argument, l4 / sin(π/8), is
        /// twice the circumradius R = l4 / (2·sin(π/8)) of a regular octagon with side l4. For l4 =
        /// 2 that is ≈ 5.226, and the corner (1, 2.414) is √6.828 ≈ 2.613 from the axis. The X
        /// rotation is offset by π/8, which is half the 45° step between sides.
        /// </summary>
        public static PseudoMesh PlaceOctagonalSolid(double l1, double l4, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            return CylinderShapeDefinition.PlaceCylinder(l4 / Math.Sin(Math.PI / 8), l1, Math.PI / 8 + rx, ry, rz, tx, ty, tz, 8, true, color);
        }

        /// <summary>
        /// The two lengths come first, then the rotation in degrees and the translation, for 8
        /// values in all.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            double[] values = new double[8];
            values[0] = Length1;
            values[1] = Length4;
            values[2] = Helper.ToDeg(Rotation.X);
            values[3] = Helper.ToDeg(Rotation.Y);
            values[4] = Helper.ToDeg(Rotation.Z);
            values[5] = Translation.X;
            values[6] = Translation.Y;
            values[7] = Translation.Z;
            yield return CommandString(Aspect, "PlaceOctagonalSolid", values);
        }

        /// <summary>
        /// Fixed at 32 regardless of quality.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 8 * 4;
        }
    }
}
