/*
 * Describes a solid made by pushing a 2D profile along a straight line, and turns it into the
 * edges, corner points, handle, collider, mesh and command text used for detection and display.
 * The profile lies in the local Y-Z plane and is extruded along local X from 0 to Length.
 * World-space outputs run local points through a Matrix4D built from Rotation and Translation.
 * GetMesh flattens Vertices into x,y pairs and hands off to the static PlaceExtrudedSolid, which
 * can also be called directly with raw numbers. Whether a far cap and lateral edges appear depends
 * on how Length compares with MinimumVolumeLength.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.BezierSplines;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Polygons;
using BellaFen.Geometry.Solids;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;
using static BellaFen.Geometry.Polygons.Tesselator;
using Polygon = BellaFen.Geometry.Polygons.Tesselator.Polygon;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
	public class ExtrudedSolidShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Threshold between a flat profile and a solid. IsVolumetric compares Length against it,
		/// and PlaceExtrudedSolid compares its l1 argument against it.
		/// </summary>
		public const double MinimumVolumeLength = 0.0012;

		public readonly int BSplineDegree;
		public readonly double Length;
		/// <summary>
		/// Profile points in the local Y-Z plane, in order, with the last point joining back to the
		/// first. The constructors store the list reference they are given, so later changes the
		/// caller makes to that list show up here.
		/// </summary>
		public readonly List<Vector2D> Vertices;
		/// <summary>
		/// Null when the first constructor is used; PlaceExtrudedSolid then adds no holes.
		/// </summary>
		public readonly List<Circle2D> CircularHoles;

		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.ExtrudedSolid;
		public override bool SupportsCircles => false;
		public override bool SupportsEdges => true;
		public override bool SupportsHandles => true;
		public override bool SupportsCornerPoints => true;
		public override bool SupportsMidPoints => false;
		public override bool SupportsMeshGeneration => true;
		public override bool SupportsBounds => true;
		public override bool SupportsCenter => false;

		public ExtrudedSolidShapeDefinition(int aspect, int bSplineDegree, double length, List<Vector2D> vertices, Vector3D rotation, Vector3D translation)
		{
			Aspect = aspect;
			BSplineDegree = bSplineDegree;
			Length = length;
			Vertices = vertices;
			CircularHoles = null;
			Rotation = rotation;
			Translation = translation;
		}

		public ExtrudedSolidShapeDefinition(int aspect, int bSplineDegree, double length, List<Vector2D> vertices, List<Circle2D> circularHoles, Vector3D rotation, Vector3D translation)
		{
			Aspect = aspect;
			BSplineDegree = bSplineDegree;
			Length = length;
			Vertices = vertices;
			CircularHoles = circularHoles;
			Rotation = rotation;
			Translation = translation;
		}
		
		/// <summary>
		/// body.Vertices is a flat list of numeric values read as x,y pairs. With an odd count, the
		/// integer division drops the last value, so 7 values give 3 vertices.
		/// </summary>
		public ExtrudedSolidShapeDefinition(BellaFen.Geometry.Solids.Body body)
		{
			Visible = body.Visible;
			Color = body.Color;
			Name = body.Name;
			Path = body.Path;
			CircularHoles = body.CircularHoles;
			Aspect = body.Aspect;
			Length = body.Length1;
			BSplineDegree = body.BSplineDegree1;
			Vertices = new List<Vector2D>();
			for (int i = 0; i < body.Vertices.Count / 2; i++)
			{
				Vertices.Add(new Vector2D(Helper.ToDouble(body.Vertices[i*2].NumericValue), Helper.ToDouble(body.Vertices[i*2+1].NumericValue)));
			}
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		public override Colliders.Collider GetCollider()
		{
			return new ExtrudedSolidCollider(this);
		}

		public override IEnumerable<Circle3D> GetCircles()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// For each vertex i this yields the near-cap edge to vertex i+1 at x=0, with the last
		/// vertex wrapping to index 0. When IsVolumetric it also yields the lateral edge along X
		/// and the matching far-cap edge at x=Length. Four vertices give 4 edges when flat and 12
		/// when solid, and an empty profile yields nothing.
		/// </summary>
		public override IEnumerable<Polygon3D> GetEdges()
		{
			if (Vertices.Count <= 0)
				yield break;

			Matrix4D matrix = new Matrix4D(Rotation, Translation);
			for (int i = 0; i < Vertices.Count; i++)
			{
				Vector2D v1;
				if (i < Vertices.Count - 1)
					v1 = Vertices[i + 1];
				else
					v1 = Vertices[0];
				Vector2D v0 = Vertices[i];

				//first cap
				Vector3D v0W0 = matrix.Transform(new Vector3D(0, v0.X, v0.Y));
				Vector3D v1W0 = matrix.Transform(new Vector3D(0, v1.X, v1.Y));
				yield return new Polygon3D(v0W0, v1W0);

				//second cap
				if (IsVolumetric)
				{
					Vector3D v0W1 = matrix.Transform(new Vector3D(Length, v0.X, v0.Y));
					Vector3D v1W1 = matrix.Transform(new Vector3D(Length, v1.X, v1.Y));
					yield return new Polygon3D(v0W0, v0W1);
					yield return new Polygon3D(v0W1, v1W1);
				}
			}
		}

		public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
		{
			yield break;
		}

		public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
		{
			// The only handle is one linear handle carrying Length, placed with the shape's own
			// rotation and translation.
			yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length, string.Empty, Rotation, Translation);
		}

		/// <summary>
		/// Yields each vertex's near-cap point, followed by its far-cap point only when
		/// IsVolumetric, so n vertices give n or 2n points.
		/// </summary>
		public override IEnumerable<Vector3D> GetCornerPoints()
		{
			Matrix4D matrix = new Matrix4D(Rotation, Translation);
			foreach (Vector2D v0 in Vertices)
			{
				//first cap
				yield return new Vector3D(matrix.Transform(new Vector3D(0, v0.X, v0.Y)));

				//second cap
				if (IsVolumetric)
					yield return new Vector3D(matrix.Transform(new Vector3D(Length, v0.X, v0.Y)));
			}
		}

		public override IEnumerable<Vector3D> GetMidPoints()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Packs Vertices as x0,y0,x1,y1,… in the form PlaceExtrudedSolid expects, and passes
		/// quality as its edges argument.
		/// </summary>
		public override PseudoMesh GetMesh(int quality)
		{
			double[] v = new double[Vertices.Count * 2];
			if (Vertices.Count > 0)
				for (int i = 0; i <= Vertices.Count - 1; i++)
				{
					v[i * 2] = Vertices[i].X;
					v[i * 2 + 1] = Vertices[i].Y;
				}
			return PlaceExtrudedSolid(BSplineDegree, Length, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, v, quality, CircularHoles, true, Color);
		}

		public override IEnumerable<Vector2D> GetPath(int quality)
		{
			throw new NotImplementedException();
		}

		public override Vector3D GetCenter()
		{
			throw new NotImplementedException();
		}

		public static PseudoMesh PlaceExtrudedSolid(int bs, double l1,  double rx, double ry, double rz, double tx, double ty, double tz, double[] vertices, int edges, List<Circle2D> circularHoles, bool showCaps, Color32? color)
		{
			// When l1 is below MinimumVolumeLength this flag is true, and only a single flat face
			// at x=0 is built. Otherwise side walls and two caps are built.
			bool volumetric = l1 < MinimumVolumeLength;

			List<Vector2D> points = new List<Vector2D>();
			Matrix4D matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
			for (int i = 0; i < vertices.Length / 2; i++)
			{
				points.Add(new Vector2D(vertices[2 * i], vertices[2 * i + 1]));
			}

			// A positive degree replaces the input points with the spline's point list before
			// holes are added and triangulation runs.
			if (bs > 0)
			{
				BezierSpline spline = new BezierSpline(bs, points, volumetric);
				points = spline.Points;
			}

			Polygon polygon = new Polygon();
			List<Polygon> polygonHoles = new List<Polygon>();
			if (circularHoles != null)
			{
				// Each circle becomes a 72-point polygon at steps of π/36 (5 degrees), with x
				// taken from sine and y from cosine. For a radius-1 hole at the origin, j=0 gives
				// (0,1) and j=18 gives (1,0).
				foreach (Circle2D hole in circularHoles)
				{
					double d = hole.Radius * 2.0;
					double px = hole.Position.X;
					double py = hole.Position.Y;
					Polygon hole2 = new Polygon();
					checked
					{
						for (int j = 0; j < 72; j++)
						{
							hole2.Vertices.Add(new Vector2D(Math.Sin(j * Math.PI / 36.0) * d / 2.0 + px, Math.Cos(j * Math.PI / 36.0) * d / 2.0 + py));
						}
						polygonHoles.Add(hole2);
					}
				}
			}
			

			foreach (Vector2D item in points)
			{
				polygon.Vertices.Add(item);
			}
			// Simplifies only the outer polygon, in place, before triangulation; the hole polygons
			// do not go through this call.
			Tesselator.Simplify(polygon, 0.001, 1e-05);


			PseudoMesh mesh = new PseudoMesh();
			if (volumetric)
			{
				// Flat case: tessellated vertices map one-to-one onto mesh indices, all with
				// normal -X, so the tessellator's triangle indices are reused unchanged.
				Mesh2D tris = Tesselator.CreateTriangles(polygon, polygonHoles);
				IList<int> t = tris.GetTriangles();
				foreach (Vector2D item in tris.GetVertices())
				{
					mesh.VerticesAdd(new Vector3D(0, item.X, item.Y), new Vector3D(-1, 0, 0), matrix);
				}

				for (int i = 0; i < t.Count; i += 3)
				{
					mesh.TrianglesAdd(t[i], t[i + 1], t[i + 2]);
				}
			}
			else
			{
				// The contour list returned by the tessellator, not the input polygon, drives the
				// side walls; each returned contour polygon gets its own band of quads.
				Mesh2D tris = Tesselator.CreateTriangles(polygon, polygonHoles, out IList<Polygon> contour);
				foreach (Polygon contourPolygon in contour)
				{
					// Index offset for this contour's quads. It equals the mesh vertex count
					// before they are added, because earlier contours already occupy the lower
					// indices.
					int count = mesh.GetVertices(false).Count;
					IList<Vector2D> verts = contourPolygon.Vertices;
					for (int i = 0; i < verts.Count; i++)
					{
						Vector2D v0 = verts[i];
						int j = i + 1;
						if (j == verts.Count)
							j = 0;
						Vector2D v1 = verts[j];
						Vector3D v0w0 = new Vector3D(l1, v0.X, v0.Y);
						Vector3D v0w1 = new Vector3D(0, v0.X, v0.Y);
						Vector3D v1w1 = new Vector3D(0, v1.X, v1.Y);
						Vector3D v1w0 = new Vector3D(l1, v1.X, v1.Y);
						// The cross product of the edge direction and the extrusion direction
						// gives the outward side normal for the quad.
						Vector3D normal = (v1w1 - v0w1).Normalized * (v0w0 - v0w1).Normalized;
						// Each edge adds four vertices starting at count+4i, in the order near v0,
						// far v0, near v1, far v1. The triangles (0,2,1) and (3,1,2) in that local
						// numbering cover the quad. For count 8 and i 1, the quad uses indices 12
						// to 15.
						mesh.VerticesAdd(v0w1, normal, matrix);
						mesh.VerticesAdd(v0w0, normal, matrix);
						mesh.VerticesAdd(v1w1, normal, matrix);
						mesh.VerticesAdd(v1w0, normal, matrix);
						mesh.TrianglesAdd(count + i * 4, count + i * 4 + 2, count + i * 4 + 1, true, false, true);
						mesh.TrianglesAdd(count + i * 4 + 3, count + i * 4 + 1, count + i * 4 + 2, false, true, true);
					}
				}


				// Caps start after all side-wall vertices. Each tessellated vertex m is added
				// twice: near at k+2m facing -X, and far at k+2m+1 facing +X.
				int k = mesh.GetVertices(false).Count;
				IList<int> t = tris.GetTriangles();

				foreach (Vector2D p in tris.GetVertices())
				{
					mesh.VerticesAdd(new Vector3D(0, p.X, p.Y), new Vector3D(-1, 0, 0), matrix);
					mesh.VerticesAdd(new Vector3D(l1, p.X, p.Y), new Vector3D(1, 0, 0), matrix);
				}

				// The far-cap triangle lists the same vertices in reverse order, so its winding,
				// and therefore its facing, is the opposite of the near cap's.
				for (int i = 0; i < t.Count; i += 3)
				{
					mesh.TrianglesAdd(k + t[i] * 2, k + t[i + 1] * 2, k + t[i + 2] * 2, false, false, false);
					mesh.TrianglesAdd(k + t[i + 2] * 2 + 1, k + t[i + 1] * 2 + 1, k + t[i] * 2 + 1, false, false, false);
				}
				
			}
			// Colors are applied after every vertex has been added, so walls and caps are both
			// covered.
			if (color.HasValue)
				mesh.SetColors(color.Value);

			return mesh;
		}

		public override IEnumerable<string> CommandString()
		{
			// Eight fixed values (B-spline degree, length, three rotations in degrees, three
			// translations) followed by X,Y per vertex. Three vertices give 14 values.
			double[] args = new double[7 + Vertices.Count * 2 + 1];
			args[0] = BSplineDegree;
			args[1] = Length;
			// Rotation is held in radians and written out in degrees.
			args[2] = Helper.ToDeg(Rotation.X);
			args[3] = Helper.ToDeg(Rotation.Y);
			args[4] = Helper.ToDeg(Rotation.Z);
			args[5] = Translation.X;
			args[6] = Translation.Y;
			args[7] = Translation.Z;

			if (Vertices.Count > 0)
			{
				for (int j = 0; j <= Vertices.Count - 1; j++)
				{
					// Vertex j fills args[8+2j] and args[9+2j]; for j=2 these are args[12] and
					// args[13].
					args[8 + j * 2] = Vertices[j].X;
					args[9 + j * 2] = Vertices[j].Y;
				}
			}
			yield return CommandString(Aspect, "PlaceExtrudedSolid", args);
		}

		public override int TriangleCount(int quality)
		{
			// Two triangles per profile vertex, regardless of quality.
			return Vertices.Count * 2;
		}

		/// <summary>
		/// True when Length is at least MinimumVolumeLength. With Length 0.001, GetEdges and
		/// GetCornerPoints yield only near-cap items.
		/// </summary>
		private bool IsVolumetric => Length >= MinimumVolumeLength;
	}
}
