/*
 * Describes a spherical segment solid by three angles, a diameter and a radius, and builds its
 * triangle mesh, its one linear handle and its command line from those values.
 * PlaceSphericalSegment sweeps part of an ellipsoid surface, with semi-axis Radius along local x
 * and Diameter / 2 along y and z, from Angle1 to Angle2 in one direction and through Angle3 in the
 * other, then moves each vertex by the rotation and translation matrix. GetMesh, GetLinearHandles
 * and CommandString all read the same fields; the measures are readonly, while Rotation and
 * Translation stay settable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using Color32 = UnityEngine.Color32;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
	public class SphericalSegmentShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Start of the sweep in radians; the mesh runs strips from Angle1 to Angle2, and
		/// CommandString writes all three angles in degrees.
		/// </summary>
		public readonly double Angle1;

		public readonly double Angle2;

		/// <summary>
		/// Width of the column sweep in radians, applied as a negative pitch that starts at -90
		/// degrees.
		/// </summary>
		public readonly double Angle3;

		public readonly double Diameter;

		/// <summary>
		/// Semi-axis along local x of the ellipsoid the mesh follows; Diameter / 2 is the semi-axis
		/// along y and z.
		/// </summary>
		public readonly double Radius;

		public sealed override Algebra.Vector3D Rotation { get; set; }

		public sealed override Algebra.Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;

		public override ShapeType ShapeType => ShapeType.SphericalSegment;

		public override bool SupportsCircles => false;

		public override bool SupportsEdges => true;

		public override bool SupportsHandles => true;

		public override bool SupportsCornerPoints => true;

		public override bool SupportsMidPoints => true;

		public override bool SupportsMeshGeneration => true;

		public override bool SupportsBounds => true;

		public override bool SupportsCenter => false;

        public SphericalSegmentShapeDefinition(int aspect, double angle1, double angle2, double angle3, double diameter, double radius, Algebra.Vector3D rotation, Algebra.Vector3D translation)
        {
            this.Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Angle3 = angle3;
            Diameter = diameter;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;

        }
        /// <summary>
        /// Copies display data and measures from a body, taking Diameter from Diameter1 and Radius
        /// from Radius1.
        /// </summary>
        public SphericalSegmentShapeDefinition(BellaFen.Geometry.Solids.Body body)
		{
			this.Visible = body.Visible;
			this.Color = body.Color;
			this.Name = body.Name;
			this.Path = body.Path;
			this.Aspect = body.Aspect;
			Angle1 = body.Angle1;
			Angle2 = body.Angle2;
			Angle3 = body.Angle3;
			Diameter = body.Diameter1;
			Radius = body.Radius1;
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		public override Collider GetCollider()
        {
            return new SphericalSegmentCollider(this);
        }

        public override IEnumerable<Algebra.Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

		public override IEnumerable<Algebra.Polygon3D> GetEdges()
		{
			yield break;
		}

		public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
		{
			yield break;
		}

		public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
		{
            var matrix = new Algebra.Matrix4D(Rotation, Translation);
            var rotationMatrix = new Algebra.Matrix4D(Rotation, Algebra.Vector3D.Zero);

            // One handle edits Diameter from 0 upward, sitting at local (0, -Diameter / 2, 0) and
            // turned 90 degrees about z on top of the shape's rotation.
            yield return new LinearHandleShapeDefinition(Aspect, 0.0, double.PositiveInfinity, Diameter, "", (rotationMatrix * new Algebra.Matrix4D(new Algebra.Vector3D(0, 0, Helper.ToRad(90)), Algebra.Vector3D.Zero)).Angles(), matrix.Transform(new Algebra.Vector3D(0, -Diameter / 2, 0)));
        }

		public override IEnumerable<Algebra.Vector3D> GetCornerPoints()
		{
            yield break;

        }

		public override IEnumerable<Algebra.Vector3D> GetMidPoints()
		{
            yield break;
        }

		public override PseudoMesh GetMesh(int quality)
		{
			// Quality is passed through as the number of columns in each strip.
			return PlaceSphericalSegment(this.Angle1, this.Angle2, this.Angle3, Diameter, Radius, this.Rotation.X, this.Rotation.Y, this.Rotation.Z, this.Translation.X, this.Translation.Y, this.Translation.Z, quality, this.Color);
		}
		public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
		{
			throw new NotImplementedException();
		}

		public override Algebra.Vector3D GetCenter()
		{
			throw new NotImplementedException();
		}

		public static PseudoMesh PlaceSphericalSegment(double a1, double a2, double a3, double d1, double r1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
		{
			Algebra.Matrix4D transform = new Algebra.Matrix4D(new Algebra.Vector3D(rx, ry, rz), new Algebra.Vector3D(tx, ty, tz));
			PseudoMesh sphericalSegment = new PseudoMesh();

			int segments = edges;
			double semValB = d1 / 2;
			double arc23 = a2 - a1;
			// Steps is always even and at least 2; with 16 segments and an arc of pi, 0.5 * 16 *
			// 0.5 * 1.5 = 6 rounds to 6, giving 12 strips.
			int steps = Math.Max(2, 2 * (int)Math.Round(.5 * segments * arc23 / (2 * Math.PI) * 1.5));
			// segments is made positive only after steps is computed, so a negative quality still yields
			// the minimum of 2 strips.
			if (segments < 0)
			{
				segments = -segments;
			}
			//generate vertices
			for (int i = 0; i <= steps - 1; i++)
			{
				double arcangle1 = a1 + i * arc23 / steps;
				double arcangle2 = a1 + (i + 1) * arc23 / steps;
				double sinypos1 = Math.Sin(arcangle1);
				double cosypos1 = Math.Cos(arcangle1);
				double sinypos2 = Math.Sin(arcangle2);
				double cosypos2 = Math.Cos(arcangle2);
				for (int j = 1; j <= segments + 1; j++)
				{
					// Each column starts at -90 degrees and sweeps through -a3 in segments steps, so
					// segments + 1 columns cover both ends of the sweep.
					var pangle = -Helper.ToRad(90) + (j - 1) * -a3 / segments;

					double cospitch = Math.Cos(pangle);
					double sinpitch = Math.Sin(pangle);

					// A point is (sin(arc) * r1, cos(arc) * cos(pitch) * d1 / 2, -cos(arc) *
					// sin(pitch) * d1 / 2), so arc 0 lies in the y-z plane and arc pi / 2 reaches
					// the tip on x.
					double xUnscaled = sinypos2;
					double yUnscaled = cosypos2 * cospitch;
					double zUnscaled = -cosypos2 * sinpitch;

					Algebra.Vector3D point1 = new Algebra.Vector3D(xUnscaled * r1, yUnscaled * semValB, zUnscaled * semValB);
					// Dividing each coordinate by its squared semi-axis gives the ellipsoid's
					// gradient, which becomes the smooth normal once normalized.
					Algebra.Vector3D normal1 = new Algebra.Vector3D(point1.X / (r1 * r1), point1.Y / (semValB * semValB), point1.Z / (semValB * semValB)).Normalized;
					sphericalSegment.VerticesAdd(point1, normal1, transform);


					// Each column adds its upper-edge point first and then its lower-edge point,
					// so even indices lie on arcangle2 and odd indices on arcangle1; strips share
					// no vertices.
					xUnscaled = sinypos1;

					yUnscaled = cosypos1 * cospitch;
					zUnscaled = -cosypos1 * sinpitch;

					Algebra.Vector3D point2 = new Algebra.Vector3D(xUnscaled * r1, yUnscaled * semValB, zUnscaled * semValB);
					Algebra.Vector3D normal2 = new Algebra.Vector3D(point2.X / (r1 * r1), point2.Y / (semValB * semValB), point2.Z / (semValB * semValB)).Normalized;
					sphericalSegment.VerticesAdd(point2, normal2, transform);


				}
			}

			//generate triangles
			for (int i = 0; i < steps; i++)
			{
				// With base = 2j + 2i(segments + 1), vertices base and base + 1 are column j and
				// base + 2 and base + 3 are column j + 1, so the two triangles cover that quad.
				for (int j = 0; j <= segments - 1; j++)
				{
					// Each strip holds 2 * (segments + 1) vertices; within a strip, consecutive column
					// pairs form a quad of two triangles.
					sphericalSegment.TrianglesAdd(j * 2 + i * 2 * (segments + 1), 1 + j * 2 + i * 2 * (segments + 1), 2 + j * 2 + i * 2 * (segments + 1));
					sphericalSegment.TrianglesAdd(1 + j * 2 + i * 2 * (segments + 1), 3 + j * 2 + i * 2 * (segments + 1), 2 + j * 2 + i * 2 * (segments + 1));
				}
			}

			if (color.HasValue)
			{
				sphericalSegment.SetColors(color.Value);
			}
			return sphericalSegment;
		}

		public override IEnumerable<string> CommandString()
		{
			// Angles and rotations are written in degrees, and the order here is the argument
			// order of the command.
			double[] arguments = new double[11]
			{
					Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Helper.ToDeg(Angle3), Diameter, Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z
			};
			yield return CommandString(Aspect, "PlaceSphericalSegment", arguments);
		}

        public override int TriangleCount(int quality)
        {
            // Returns 2 * quality squared, for example 128 for quality 8.
            int polygons = quality * quality;
            int triangles = polygons * 2;
            return triangles;
        }
    }
}
