/*
 * Describes a triangular prism: an isosceles triangle with two legs of Length1 and a base of
 * Length2, extruded by Length3 along local X and then rotated and translated. Corner points,
 * edges, midpoints, handles and the mesh each rebuild the same local vertices from the triangle
 * height and pass them through a Matrix4D built from Rotation and Translation. GetEdges reads the
 * private GetCornerPoints, and GetMidPoints reads GetEdges, so reordering vertices changes all
 * three. Mesh generation goes through the static PlaceTriangularSolid, the same name the emitted
 * command string uses.
 */
using System;
using System.Collections.Generic;

using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
	public class TriangularSolidShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Length1 is each slanted leg of the cross-section triangle, Length2 its base and Length3
		/// the extrusion depth along local X, as the vertex formulas below use them.
		/// </summary>
		public readonly double Length1;
		public readonly double Length2;
		public readonly double Length3;

		public sealed override Vector3D Rotation { get; set; }

		public sealed override Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;

		public override ShapeType ShapeType => ShapeType.TriangularSolid;

		public override bool SupportsCircles => false;

		public override bool SupportsEdges => true;

		public override bool SupportsHandles => true;

		public override bool SupportsCornerPoints => true;

		public override bool SupportsMidPoints => true;

		public override bool SupportsMeshGeneration => true;

		public override bool SupportsBounds => true;

		public override bool SupportsCenter => false;

		/// <summary>
		/// Unlike the Body constructor, this one leaves Visible, Color, Name and Path unset.
		/// </summary>
		public TriangularSolidShapeDefinition(
			int aspect,
			double length1,
			double length2,
			double length3,
			Vector3D rotation,
			Vector3D translation
		)
		{
			Aspect = aspect;
			Length1 = length1;
			Length2 = length2;
			Length3 = length3;
			Rotation = rotation;
			Translation = translation;
		}

		public TriangularSolidShapeDefinition(BellaFen.Geometry.Solids.Body body)
		{
			Visible = body.Visible;
			Color = body.Color;
			Name = body.Name;
			Path = body.Path;
			Aspect = body.Aspect;
			Length1 = body.Length1;
			Length2 = body.Length2;
			Length3 = body.Length3;
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		public override Collider GetCollider()
		{
			return new TriangularSolidCollider(this);
		}

		public override IEnumerable<Circle3D> GetCircles()
		{
			throw new NotSupportedException();
		}

		public override IEnumerable<Polygon3D> GetEdges()
		{
			// a, b, c are the triangle at local x = 0 and d, e, f the same triangle at x =
			// Length3, so the yields give both triangles and then the three lengthwise edges.
			GetCornerPoints(out var a, out var b, out var c, out var d, out var e, out var f);
			yield return new Polygon3D(new[] { a, b });
			yield return new Polygon3D(new[] { b, c });
			yield return new Polygon3D(new[] { c, a });
			yield return new Polygon3D(new[] { d, e });
			yield return new Polygon3D(new[] { e, f });
			yield return new Polygon3D(new[] { f, d });
			yield return new Polygon3D(new[] { a, d });
			yield return new Polygon3D(new[] { b, e });
			yield return new Polygon3D(new[] { c, f });
		}

		public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
		{
			yield break;
		}

		public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
		{
			// m3 keeps only the rotation, so multiplying it with a local rotation gives an
			// orientation whose Angles() carry no translation.
			var m0 = new Matrix4D(Rotation, Translation);
			var m3 = new Matrix4D(Rotation, Vector3D.Zero);
			// sin(90° − asin(L2/(2·L1)))·L1 is the triangle height h, and the vertices sit at +h/3
			// (base) and −2h/3 (apex), which puts the centroid on the local X axis; for Length1 =
			// 5 and Length2 = 6, h = 4, l0 = 4/3 and l2 = −8/3.
			var l0 = (1 / 3d * Math.Sin(Helper.ToRad(90) - Math.Asin(Length2 / (2 * Length1)))) * Length1;
			var l2 = (-2 / 3d * (Math.Sin(Helper.ToRad(90) - Math.Asin(Length2 / (2 * Length1))) * Length1));

			// The Length1 handle sits at corner v0 and is turned by the half apex angle
			// asin(L2/(2·L1)) about Y and −90° about Z on top of the body rotation.
			yield return new LinearHandleShapeDefinition(
				Aspect,
				0,
				double.PositiveInfinity,
				Length1,
				String.Empty,
				(m3 * new Matrix4D(
					new Vector3D(0, -Math.Asin(Length2 / (2 * Length1)), -Helper.ToRad(90)),
					Vector3D.Zero)
				).Angles(),
				m0.Transform(new Vector3D(0, l0, -Length2 / 2))
			);

			// The Length2 handle sits at corner v1, turned 90° about local Y.
			yield return new LinearHandleShapeDefinition(
				Aspect,
				0,
				double.PositiveInfinity,
				Length2,
				String.Empty,
				(m3 * new Matrix4D(
					new Vector3D(0, Helper.ToRad(90), 0),
					Vector3D.Zero)).Angles(),
				m0.Transform(new Vector3D(0, l0, Length2 / 2))
			);

			// The Length3 handle sits at the apex of the x = 0 triangle and keeps the body
			// rotation unchanged, so it points along the extrusion axis.
			yield return new LinearHandleShapeDefinition(
				Aspect,
				0,
				double.PositiveInfinity,
				Length3,
				String.Empty,
				Rotation,
				m0.Transform(new Vector3D(0, l2, 0))
			);
		}

		public override IEnumerable<Vector3D> GetCornerPoints()
		{
			GetCornerPoints(out var v0, out var v1, out var v2, out var v3, out var v4, out var v5);
			yield return v0;
			yield return v1;
			yield return v2;
			yield return v3;
			yield return v4;
			yield return v5;
		}

		private void GetCornerPoints(out Vector3D v0, out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5)
		{
			var m0 = new Matrix4D(Rotation, Translation);
			// If Length2 exceeds twice Length1, Math.Asin returns NaN and every vertex becomes
			// NaN; a zero Length1 gives the same result through the division.
			double l2 = (-2 / 3d * (Math.Sin(Helper.ToRad(90) - Math.Asin(Length2 / (2 * Length1))) * Length1));
			double l0 = (1 / 3d * Math.Sin(Helper.ToRad(90) - Math.Asin(Length2 / (2 * Length1)))) * Length1;
			v0 = m0.Transform(new Vector3D(0, l0, -Length2 / 2));
			v1 = m0.Transform(new Vector3D(0, l0, +Length2 / 2));
			v2 = m0.Transform(new Vector3D(0, l2, 0));
			v3 = m0.Transform(new Vector3D(Length3, l0, -Length2 / 2));
			v4 = m0.Transform(new Vector3D(Length3, l0, +Length2 / 2));
			v5 = m0.Transform(new Vector3D(Length3, l2, 0));
		}

		public override IEnumerable<Vector3D> GetMidPoints()
		{
			// Yields nine midpoints, one for each edge, in the same order as GetEdges.
			foreach (var edge in GetEdges()) yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
		}

		public override PseudoMesh GetMesh(int quality)
		{
			return PlaceTriangularSolid(
				Length1, Length2, Length3,
				Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z,
				quality,
				Color
			);
		}

		public override IEnumerable<Vector2D> GetPath(int quality)
		{
			throw new NotSupportedException();
		}

		public override Vector3D GetCenter()
		{
			throw new NotSupportedException();
		}

		public static PseudoMesh PlaceTriangularSolid(
			double l1, double l2, double l3,
			double rx, double ry, double rz, double tx, double ty, double tz,
			int edges, Color32? color
		)
		{
			var m0 = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
			var r = new PseudoMesh();
			var l2l = (-2 / 3d * (Math.Sin(Helper.ToRad(90) - Math.Asin(l2 / (2 * l1))) * l1));
			var l0l = (1 / 3d * Math.Sin(Helper.ToRad(90) - Math.Asin(l2 / (2 * l1)))) * l1;
			// (0, sny, ±snz) is the unit normal of each slanted face; for Length1 = 5 and Length2
			// = 6 it is (0, −0.6, ±0.8), since (L2/2)² + h² = L1².
			var sny = -l2 / (2 * l1);
			var snz = (l0l - l2l) / l1;
			// Vertices are duplicated for each face so that each face carries its own flat normal:
			// 0–2 are the x = 0 cap, 3–5 the far cap, 6–9 and 10–13 the two slanted faces, and
			// 14–17 the base face at y = l0.
			r.VerticesAdd(new Vector3D(0, l0l, -l2 / 2), new Vector3D(-1, 0, 0), m0);
			r.VerticesAdd(new Vector3D(0, l0l, +l2 / 2), new Vector3D(-1, 0, 0), m0);
			r.VerticesAdd(new Vector3D(0, l2l, 0), new Vector3D(-1, 0, 0), m0);
			r.VerticesAdd(new Vector3D(l3, l0l, -l2 / 2), new Vector3D(1, 0, 0), m0);
			r.VerticesAdd(new Vector3D(l3, l0l, +l2 / 2), new Vector3D(1, 0, 0), m0);
			r.VerticesAdd(new Vector3D(l3, l2l, 0), new Vector3D(1, 0, 0), m0);
			r.VerticesAdd(new Vector3D(0, l0l, l2 / 2), new Vector3D(0, sny, snz), m0);
			r.VerticesAdd(new Vector3D(0, l2l, 0), new Vector3D(0, sny, snz), m0);
			r.VerticesAdd(new Vector3D(l3, l0l, l2 / 2), new Vector3D(0, sny, snz), m0);
			r.VerticesAdd(new Vector3D(l3, l2l, 0), new Vector3D(0, sny, snz), m0);
			r.VerticesAdd(new Vector3D(0, l0l, -l2 / 2), new Vector3D(0, sny, -snz), m0);
			r.VerticesAdd(new Vector3D(0, l2l, 0), new Vector3D(0, sny, -snz), m0);
			r.VerticesAdd(new Vector3D(l3, l0l, -l2 / 2), new Vector3D(0, sny, -snz), m0);
			r.VerticesAdd(new Vector3D(l3, l2l, 0), new Vector3D(0, sny, -snz), m0);
			r.VerticesAdd(new Vector3D(0, l0l, -l2 / 2), new Vector3D(0, 1, 0), m0);
			r.VerticesAdd(new Vector3D(0, l0l, +l2 / 2), new Vector3D(0, 1, 0), m0);
			r.VerticesAdd(new Vector3D(l3, l0l, -l2 / 2), new Vector3D(0, 1, 0), m0);
			r.VerticesAdd(new Vector3D(l3, l0l, +l2 / 2), new Vector3D(0, 1, 0), m0);
			// One triangle per cap and two per rectangular face give eight triangles in total.
			r.TrianglesAdd(0, 2, 1);
			r.TrianglesAdd(3, 4, 5);
			r.TrianglesAdd(6, 7, 8);
			r.TrianglesAdd(7, 9, 8);
			r.TrianglesAdd(10, 12, 11);
			r.TrianglesAdd(11, 12, 13);
			r.TrianglesAdd(14, 15, 16);
			r.TrianglesAdd(15, 17, 16);
			// Without a color, SetColors is not called on the mesh.
			if (color != null) r.SetColors(color.Value);
			return r;
		}

		public override IEnumerable<string> CommandString()
		{
			// Rotation is converted to degrees with Helper.ToDeg, while lengths and translation
			// are passed as stored.
			yield return ShapeDefinition.CommandString(
				Aspect,
				"PlaceTriangularSolid",
				Length1, Length2, Length3,
				Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z),
				Translation.X, Translation.Y, Translation.Z
			);
		}

		public override int TriangleCount(int quality)
		{
			// Fixed at 8 to match the eight TrianglesAdd calls in PlaceTriangularSolid, whatever
			// the quality.
			return 8;
		}
	}
}
