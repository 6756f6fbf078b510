/*
 * Describes a torus segment swept through Angle around a centreline circle of radius Radius with a
 * tube of diameter Diameter, and derives its mesh, bounds, end circles, handles, corner points and
 * command line. In the local frame the centreline starts at the origin heading along +x and bends
 * around the centre (0, Radius, 0), so the point at sweep angle t is (sin t * R, R - cos t * R, 0)
 * with tangent (cos t, sin t, 0); GetCircles, GetCornerPoints and PlaceTorus all reuse this
 * formula. PlaceTorus builds the tube rings, then duplicate rings with flat cap normals, then
 * triangles for the tube and both caps, and GetBounds reuses it without the triangle step. Every
 * result is moved into place by the matrix built from Rotation and Translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using Color32 = UnityEngine.Color32;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class TorusShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Sweep angle in radians; values below 2 * pi give an open segment with two end circles.
        /// </summary>
        public readonly double Angle;

        public readonly double Diameter;

        /// <summary>
        /// Radius of the centreline circle, not of the tube; the tube radius is Diameter / 2.
        /// </summary>
        public readonly double Radius;

        public sealed override Algebra.Vector3D Rotation { get; set; }

        public sealed override Algebra.Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Torus;

        public override bool SupportsCircles => true;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        public override IEnumerable<Algebra.Circle3D> GetCircles()
        {
            // Only an open segment yields circles; for Angle of 2 * pi or more the sequence is
            // empty.
            if (Angle < 2 * Math.PI)
            {
                // start
                Algebra.Vector3D startVector = new Algebra.Vector3D(1, 0, 0);
                // Rotation only, because directions must not be shifted by the translation, which
                // is added to the end location separately.
                Algebra.Matrix4D boxMatrix = new Algebra.Matrix4D(Rotation, new Algebra.Vector3D());
                startVector = boxMatrix.Transform(startVector);
                // The start circle sits at the origin of the shape with its normal along the
                // rotated -x, pointing back against the direction of the sweep.
                yield return new Algebra.Circle3D(Translation, -startVector, Diameter / 2);

                // end
                Algebra.Vector3D endlocation = new Algebra.Vector3D(Math.Sin(Angle) * Radius, -Math.Cos(Angle) * Radius + Radius, 0);
                endlocation = boxMatrix.Transform(endlocation);
                Algebra.Vector3D endVector = new Algebra.Vector3D(Math.Cos(Angle), Math.Sin(Angle), 0);
                endVector = boxMatrix.Transform(endVector);
                yield return new Algebra.Circle3D(endlocation + Translation, endVector, Diameter / 2);
            }
        }

        public override IEnumerable<Algebra.Polygon3D> GetEdges()
        {
            throw new NotSupportedException();

        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            Algebra.Matrix4D matrix = new Algebra.Matrix4D(Rotation, Translation);
            Algebra.Matrix4D rotationMatrix = new Algebra.Matrix4D(Rotation, Algebra.Vector3D.Zero);

            // The angle handle edits Angle and sits at the centre of the centreline circle, local
            // (0, Radius, 0).
            yield return
                new AngularHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Angle, "",
                (rotationMatrix * new Algebra.Matrix4D(new Algebra.Vector3D(0, Helper.ToRad(90), 0), Algebra.Vector3D.Zero)).Angles(),
                    matrix.Transform(new Algebra.Vector3D(0, Radius, 0)));


        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            Algebra.Matrix4D matrix = new Algebra.Matrix4D(Rotation, Translation);
            Algebra.Matrix4D rotationMatrix = new Algebra.Matrix4D(Rotation, Algebra.Vector3D.Zero);

            // The diameter handle sits on top of the tube at the start, local (0, 0, Diameter /
            // 2), turned 90 degrees about y.
            yield return
                new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Diameter, "",
                (rotationMatrix * new Algebra.Matrix4D(new Algebra.Vector3D(0, Helper.ToRad(90), 0), Algebra.Vector3D.Zero)).Angles(),
                    matrix.Transform(new Algebra.Vector3D(0, 0, Diameter / 2)));

            // The radius handle sits at the centre of the centreline circle and is turned -90
            // degrees about z.
            yield return
            new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Radius, "",
            (rotationMatrix * new Algebra.Matrix4D(new Algebra.Vector3D(0, 0, -Helper.ToRad(90)), Algebra.Vector3D.Zero)).Angles(),
                matrix.Transform(new Algebra.Vector3D(0, Radius, 0)));
        }

        public override IEnumerable<Algebra.Vector3D> GetCornerPoints()
        {
            var matrix = new Algebra.Matrix4D(Rotation, Translation);
            // The first two points are the start and end of the centreline.
            yield return new Algebra.Vector3D(matrix.Transform(new Algebra.Vector3D(0, 0, 0)));
            yield return
                new Algebra.Vector3D(
                    matrix.Transform(new Algebra.Vector3D(Math.Sin(Angle) * Radius, Radius - Math.Cos(Angle) * Radius, 0)));

            // The third point is where the tangents at both ends meet, on the local x axis at
            // Radius * tan(Angle / 2); for Angle pi / 2 and Radius 2 that is (2, 0, 0).
            double angle = Angle / 2;
            double x = 0;
            // Near Angle pi the tangents are almost parallel and tan grows without bound, so once
            // its size reaches 100 the point falls back to the origin.
            if (Math.Abs(Math.Tan(angle)) < 100)
                x = Math.Tan(angle) * Radius;
            yield
                return new Algebra.Vector3D(matrix.Transform(new Algebra.Vector3D(x, 0, 0)));
        }

        public override IEnumerable<Algebra.Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int edges)
        {
            return PlaceTorus(Angle, Diameter, Radius, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, edges, Color);
        }

        public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Algebra.Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override Algebra.BoundsD GetBounds(int quality, bool swapYWithZ)
        {
            if (!SupportsBounds)
                throw new NotSupportedException();

            // The last argument skips the triangle step, since the bounds are taken from the
            // vertices alone.
            return PlaceTorus(Angle, Diameter, Radius, Rotation.X, Rotation.Y, Rotation.Z,
				Translation.X, Translation.Y, Translation.Z, quality, Color, true).GetBounds(swapYWithZ);
        }

        /// <summary>
        /// Vertex layout: index 0 is the start cap centre, index 1 the end cap centre, then steps +
        /// 1 tube rings of segments vertices each from index 2, then one start cap ring and one end
        /// cap ring at the same positions with flat normals.
        /// </summary>
        public static PseudoMesh PlaceTorus(double a1, double d1, double r1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color,
            bool getBoundsOnly = false)
        {
            Algebra.Matrix4D transform = new Algebra.Matrix4D(new Algebra.Vector3D(rx, ry, rz), new Algebra.Vector3D(tx, ty, tz));
            PseudoMesh torusSegment = new PseudoMesh();
            int segments = edges;
            // At least one step; for edges 16 and a1 of 2 * pi, 16 * 1 * 1.5 = 24 steps.
            int steps = (int)Math.Max(Math.Round(edges * a1 / (2 * Math.PI) * 1.5), 1);
            // Centre vertices carry the cap normals: -x at the start and the end tangent (cos a1,
            // sin a1, 0) at the end.
            torusSegment.VerticesAdd(new Algebra.Vector3D(0, 0, 0), new Algebra.Vector3D(-1, 0, 0), transform);
            torusSegment.VerticesAdd(new Algebra.Vector3D(Math.Sin(a1) * r1, r1 - Math.Cos(a1) * r1, 0), new Algebra.Vector3D(Math.Cos(a1), Math.Sin(a1), 0), transform);


            // There are steps + 1 rings of segments vertices each, the first at angle 0 and the last at
            // a1, with smooth tube normals.
            for (int i = 0; i <= steps; i++)
            {
                double valY1 = i * (a1 / steps);
                double cosypos1 = Math.Cos(valY1);
                double sinypos1 = Math.Sin(valY1);
                for (int j = 0; j <= segments - 1; j++)
                {
                    double valZ1 = j * (2 * Math.PI / segments);
                    double coszpos1 = Math.Cos(valZ1);
                    double sinzpos1 = Math.Sin(valZ1);
                    //verticest
                    torusSegment.VerticesAdd(new Algebra.Vector3D(sinypos1 * (r1 + d1 / 2 * coszpos1),
                        -cosypos1 * (r1 + d1 / 2 * coszpos1) + r1,
                        -(d1 / 2) * sinzpos1), new Algebra.Vector3D(sinypos1 * coszpos1, -cosypos1 * coszpos1, -sinzpos1), transform);
                }
            }

            // This pass walks every ring but adds vertices only for the first and last, giving the
            // cap rings that follow the tube rings.
            for (int i = 0; i <= steps; i++)
            {
                double valY1 = i * (a1 / steps);
                double cosypos1 = Math.Cos(valY1);
                double sinypos1 = Math.Sin(valY1);
                //normals
                for (int j = 0; j <= segments - 1; j++)
                {
                    double valZ1 = j * (2 * Math.PI / segments);
                    double coszpos1 = Math.Cos(valZ1);
                    double sinzpos1 = Math.Sin(valZ1);
                    if (i == 0)
                    {
                        torusSegment.VerticesAdd(new Algebra.Vector3D(sinypos1 * (r1 + d1 / 2 * coszpos1),
                            -cosypos1 * (r1 + d1 / 2 * coszpos1) + r1,
                            -(d1 / 2) * sinzpos1), new Algebra.Vector3D(-1, 0, 0), transform);
                    }
                    else if (i == steps)
                    {
                        torusSegment.VerticesAdd(new Algebra.Vector3D(sinypos1 * (r1 + d1 / 2 * coszpos1),
                            -cosypos1 * (r1 + d1 / 2 * coszpos1) + r1,
                            -(d1 / 2) * sinzpos1), new Algebra.Vector3D(cosypos1, sinypos1, 0), transform);
                    }
                }
            }

            {
                if (!getBoundsOnly)
                {
                    //add triangles
                    for (int i = 0; i <= steps - 1; i++)
                    {
                        for (int j = 0; j <= segments - 2; j++)
                        {
                            // Ring i starts at index 2 + i * segments; each pair of neighbouring rings
                            // is stitched into quads.
                            torusSegment.TrianglesAdd(2 + i * segments + j, 2 + i * segments + j + 1, 2 + (i + 1) * segments + j);
                            torusSegment.TrianglesAdd(2 + i * segments + j + 1, 2 + (i + 1) * segments + j + 1, 2 + (i + 1) * segments + j);
                        }
                        // The last quad of each ring joins vertex segments - 1 back to vertex 0 of
                        // the same ring to close the tube.
                        torusSegment.TrianglesAdd(2 + i * segments + segments - 1, 2 + i * segments, 2 + (i + 1) * segments + segments - 1);
                        torusSegment.TrianglesAdd(2 + i * segments, 2 + (i + 1) * segments, 2 + (i + 1) * segments + segments - 1);
                    }

                    //add center triangles
                    int normalsStart = (steps + 1) * segments;
                    for (int j = 0; j <= segments - 2; j++)
                    {
						// The start cap is a fan around vertex 0, closed by the triangle after the
						// loop.
						torusSegment.TrianglesAdd(0, normalsStart + 2 + 1 + j, normalsStart + 2 + j);
                    }
                    torusSegment.TrianglesAdd(0, normalsStart + 2, normalsStart + segments + 1);

                    //add border triangles
                    for (int j = 0; j <= segments - 2; j++)
                    {
						// The end cap is a fan around vertex 1, again closed after the loop.
						torusSegment.TrianglesAdd(normalsStart + 2 + segments + j, normalsStart + 2 + segments + j + 1, 1);
                    }
                    torusSegment.TrianglesAdd(normalsStart + 2 + segments + segments - 1, normalsStart + 2 + segments, 1);

                }
            }

            if (color.HasValue)
            {
                torusSegment.SetColors(color.Value);
            }
            return torusSegment;
        }

        public TorusShapeDefinition(int aspect, double angle, double diameter, double radius, Algebra.Vector3D rotation, Algebra.Vector3D translation)
        {
            this.Aspect = aspect;
            Angle = angle;
            Diameter = diameter;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies display data and measures from a body, taking Angle from Angle1, Diameter from
        /// Diameter1 and Radius from Radius1.
        /// </summary>
        public TorusShapeDefinition(BellaFen.Geometry.Solids.Body body)
		{
			this.Visible = body.Visible;
			this.Color = body.Color;
			this.Name = body.Name;
			this.Path = body.Path;
			this.Aspect = body.Aspect;
			Angle = body.Angle1;
			Diameter = body.Diameter1;
			Radius = body.Radius1;
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		public override Collider GetCollider()
        {
            return new TorusCollider(this);
        }

		public override IEnumerable<string> CommandString()
		{
			// Angle and rotations are written in degrees, and the order is the argument order of
			// the command.
			double[] arguments = new double[9] { Helper.ToDeg(Angle), Diameter, Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z };
			yield return CommandString(Aspect, "PlaceTorus", arguments);
		}

        public override int TriangleCount(int quality)
		{
            // Returns 2q² + 2q, for example 144 for quality 8.
            int triangles = quality * 2 * quality + 2 * quality;
            return triangles;
        }
    }
}
