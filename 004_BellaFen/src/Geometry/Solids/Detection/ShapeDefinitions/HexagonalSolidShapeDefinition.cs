/*
 * Describes a straight hexagonal prism and produces its edges, corner points, midpoints, two
 * linear handles, collider, mesh and command text. The hexagon lies in the local Y-Z plane with
 * corners at distance Length4 from the axis, and is extruded along local X from 0 to Length1. All
 * outputs pass local points through a Matrix4D built from Rotation and Translation. The private
 * GetCornerPoints overload computes the twelve corners, and the edge, corner and midpoint methods
 * build on it. The mesh is delegated to the cylinder builder with six segments.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
	public class HexagonalSolidShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Prism length along local X.
		/// </summary>
		public readonly double Length1;
		/// <summary>
		/// Distance from the axis to each hexagon corner, so the flat-to-flat width is Length4·√3.
		/// </summary>
		public readonly double Length4;
		
		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.HexagonalSolid;
		public override bool SupportsCircles => false;
		public override bool SupportsEdges => true;
		public override bool SupportsHandles => true;
		public override bool SupportsCornerPoints => true;
		public override bool SupportsMidPoints => true;
		public override bool SupportsMeshGeneration => true;
		public override bool SupportsBounds => true;
		public override bool SupportsCenter => false;

		public HexagonalSolidShapeDefinition(int aspect, double length1, double length4, Vector3D rotation, Vector3D translation)
		{
			Aspect = aspect;
			Length1 = length1;
			Length4 = length4;
			Rotation = rotation;
			Translation = translation;
		}

		public HexagonalSolidShapeDefinition(BellaFen.Geometry.Solids.Body body)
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

		public override Colliders.Collider GetCollider()
		{
			return new HexagonalSolidCollider(this);
		}

		public override IEnumerable<Circle3D> GetCircles()
		{
			throw new NotSupportedException();
		}

		public override IEnumerable<Polygon3D> GetEdges()
		{
			// First yields the axis from the local origin to (Length1,0,0), tagged CenterLine.
			// Then it yields six near-cap edges, six far-cap edges and six lateral edges, 19
			// polygons in all.
			GetCornerPoints(out Vector3D v0, out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5, out Vector3D v6, out Vector3D v7, out Vector3D v8, out Vector3D v9, out Vector3D v10, out Vector3D v11);

			Matrix4D matrix = new Matrix4D(Rotation, Translation);
			Vector3D v12 = matrix.Transform(new Vector3D(0, 0, 0));
			Vector3D v13 = matrix.Transform(new Vector3D(Length1, 0, 0));
			yield return new Polygon3D(new []{v12, v13}, DetectionEdgeType.CenterLine);

			// Going around the hexagon, the corner order is v0, v1, v5, v3, v2, v4, not the
			// numeric order. The far cap repeats this pattern with each index raised by 6.
			yield return new Polygon3D(v0, v1);
			yield return new Polygon3D(v0, v4);
			yield return new Polygon3D(v1, v5);
			yield return new Polygon3D(v5, v3);
			yield return new Polygon3D(v3, v2);
			yield return new Polygon3D(v2, v4);

			yield return new Polygon3D(v6, v7);
			yield return new Polygon3D(v6, v10);
			yield return new Polygon3D(v7, v11);
			yield return new Polygon3D(v11, v9);
			yield return new Polygon3D(v9, v8);
			yield return new Polygon3D(v8, v10);
			
			yield return new Polygon3D(v0, v6);
			yield return new Polygon3D(v1, v7);
			yield return new Polygon3D(v2, v8);
			yield return new Polygon3D(v3, v9);
			yield return new Polygon3D(v4, v10);
			yield return new Polygon3D(v5, v11);
		}

		public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
		{
			yield break;
		}

		public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
		{
			Matrix4D matrix = new Matrix4D(Rotation, Translation);
			Matrix4D rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);
			yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length1, string.Empty, Rotation, Translation);			//actual length
			// The Length4 handle sits at the near-cap corner (0, -Length4·√3/2, -Length4/2). Its
			// orientation is the shape rotation composed with an extra rotation of 30 and 90
			// degrees, read back as angles through Angles().
			yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length4, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, Helper.ToRad(30), Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, -Length4 * Math.Sqrt(3) / 2, -Length4 / 2)));
		}

		public override IEnumerable<Vector3D> GetCornerPoints()
		{
			GetCornerPoints(out Vector3D v0, out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5, out Vector3D v6, out Vector3D v7, out Vector3D v8, out Vector3D v9, out Vector3D v10, out Vector3D v11);

			yield return v0;
			yield return v1;
			yield return v2;
			yield return v3;
			yield return v4;
			yield return v5;
			yield return v6;
			yield return v7;
			yield return v8;
			yield return v9;
			yield return v10;
			yield return v11;
		}

		/// <summary>
		/// p to p6 lie on the near cap at x=0, and p7 to p12 on the far cap at x=Length1, with the
		/// same Y-Z offsets in the same order. With Length4 = 2, p is (0, √3, 1) before the
		/// transform.
		/// </summary>
		private void GetCornerPoints(out Vector3D p, out Vector3D p2, out Vector3D p3, out Vector3D p4, out Vector3D p5, out Vector3D p6, out Vector3D p7, out Vector3D p8,
			out Vector3D p9, out Vector3D p10, out Vector3D p11, out Vector3D p12)
		{
			Matrix4D matrix = new Matrix4D(Rotation, Translation);
			p = matrix.Transform(new Vector3D(0, Length4 * Math.Sqrt(3) / 2, Length4 / 2));
			p2 = matrix.Transform(new Vector3D(0, Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
			p3 = matrix.Transform(new Vector3D(0, -Length4 * Math.Sqrt(3) / 2, Length4 / 2));
			p4 = matrix.Transform(new Vector3D(0, -Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
			p5 = matrix.Transform(new Vector3D(0, 0, Length4));
			p6 = matrix.Transform(new Vector3D(0, 0, -Length4));
			p7 = matrix.Transform(new Vector3D(Length1, Length4 * Math.Sqrt(3) / 2, Length4 / 2));
			p8 = matrix.Transform(new Vector3D(Length1, Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
			p9 = matrix.Transform(new Vector3D(Length1, -Length4 * Math.Sqrt(3) / 2, Length4 / 2));
			p10 = matrix.Transform(new Vector3D(Length1, -Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
			p11 = matrix.Transform(new Vector3D(Length1, 0, Length4));
			p12 = matrix.Transform(new Vector3D(Length1, 0, -Length4));
		}

		public override IEnumerable<Vector3D> GetMidPoints()
		{
			// Averages the two endpoints of every edge from GetEdges, so the CenterLine midpoint
			// is included and 19 points are yielded.
			foreach (Polygon3D p in GetEdges())
				yield return (p.Vertices[0] + p.Vertices[1]) / 2;
		}

		public override PseudoMesh GetMesh(int quality)
		{
			return PlaceHexagonalSolid(Length1, Length4, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
		}

		public override IEnumerable<Vector2D> GetPath(int quality)
		{
			throw new NotImplementedException();
		}

		public override Vector3D GetCenter()
		{
			throw new NotImplementedException();
		}

		public static PseudoMesh PlaceHexagonalSolid(double l1, double l4, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
		{
			// Builds the mesh as a six-segment cylinder, passing 2·l4 (twice the corner distance)
			// as the first argument and adding 30 degrees to the X rotation.
			return CylinderShapeDefinition.PlaceCylinder(2 * l4, l1, Helper.ToRad(30) + rx, ry, rz, tx, ty, tz, 6, true, color);
		}

		public override IEnumerable<string> CommandString()
		{
			// Layout: the two lengths, the three rotations converted to degrees, then the
			// translation.
			double[] args = new double[8];
			args[0] = Length1;
			args[1] = Length4;
			args[2] = Helper.ToDeg(Rotation.X);
			args[3] = Helper.ToDeg(Rotation.Y);
			args[4] = Helper.ToDeg(Rotation.Z);
			args[5] = Translation.X;
			args[6] = Translation.Y;
			args[7] = Translation.Z;
			yield return CommandString(Aspect, "PlaceHexagonalSolid", args);
		}

		public override int TriangleCount(int quality)
		{
			// A fixed count that does not depend on quality.
			return 6 * 4;
		}
	}
}
