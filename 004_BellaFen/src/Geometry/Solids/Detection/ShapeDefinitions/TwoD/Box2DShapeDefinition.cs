/*
 * Describes a flat rectangle placed by a rotation about Z and a translation in XY. The private
 * four-corner helper is the common source for edges, corner points, midpoints and the closed path,
 * so they all share one corner order. Linear handles, the command string and a Box2DCollider are
 * derived from the same Length1, Length2, Rotation and Translation. The Supports flags mark which
 * overrides produce results: circles, mesh and centre are flagged unsupported, and those methods
 * throw.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD;

public class Box2DShapeDefinition : ShapeDefinition
{
	/// <summary>
	/// Extent along local X, measured from the local origin; Length2 is the extent along local Y,
	/// centred on the origin.
	/// </summary>
	public readonly double Length1;
	public readonly double Length2;
	public override Vector3D Rotation { get; set; }
	public override Vector3D Translation { get; set; }
	public override Dimension Dimension => Dimension.TwoD;
	public override ShapeType ShapeType => ShapeType.Box2D;
	public override bool SupportsCircles => false;
	public override bool SupportsEdges => true;
	public override bool SupportsHandles => true;
	public override bool SupportsCornerPoints => true;
	public override bool SupportsMidPoints => true;
	public override bool SupportsMeshGeneration => false;
	public override bool SupportsBounds => true;
	public override bool SupportsCenter => false;

	/// <summary>
	/// Only the Z component of Rotation is set; the translation is lifted to Z = 0. CommandString
	/// later passes Rotation through Helper.ToDeg, so rotation is taken here in the units ToDeg
	/// converts from.
	/// </summary>
	public Box2DShapeDefinition(int aspect, double length1, double length2, double rotation, Vector2D translation)
	{
		this.Aspect = aspect;
		Length1 = length1;
		Length2 = length2;
		Rotation = new Vector3D(0, 0, rotation);
		Translation = new Vector3D(translation.X, translation.Y, 0);
	}

	/// <summary>
	/// Copies display properties, lengths and placement from an existing body as they stand;
	/// nothing is converted.
	/// </summary>
	public Box2DShapeDefinition(BellaFen.Geometry.Solids.Body body)
	{
		Visible = body.Visible;
		Color = body.Color;
		Name = body.Name;
		Path = body.Path;
		Aspect = body.Aspect;
		Length1 = body.Length1;
		Length2 = body.Length2;

		Rotation = body.Rotation;
		Translation = body.Translation;
	}

	/// <summary>
	/// A new collider on each call; the collider inverts this shape's placement in its constructor,
	/// so later changes to Rotation or Translation do not reach an existing collider.
	/// </summary>
	public override Colliders.Collider GetCollider()
	{ return new Box2DCollider(this); }

	public override IEnumerable<Circle3D> GetCircles()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Four edges closing the loop a→b→c→d→a, so the last edge returns to the first corner.
	/// </summary>
	public override IEnumerable<Polygon3D> GetEdges()
	{
		GetCornerPoints(out var a1, out var a2, out var a3, out var a4);
		yield return new Polygon3D(a1, a2);
		yield return new Polygon3D(a2, a3);
		yield return new Polygon3D(a3, a4);
		yield return new Polygon3D(a4, a1);
	}

	public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
	{
		yield break;
	}

	/// <summary>
	/// Two handles: one at the placed origin with the shape's own rotation and value Length1, and
	/// one at the middle of the X = 0 side with value Length2. Both get 0, positive infinity and an
	/// empty string as their remaining arguments.
	/// </summary>
	public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
	{
		var transformationMatrix    = new Matrix4D(Rotation, Translation);
		// Rotation only, with no translation, so it can be composed with the extra 90° turn about
		// Z that orients the second handle along local Y.
		var rotationMatrix          = new Matrix4D(Rotation, Vector3D.Zero);

		//Side 1
		yield return new LinearHandleShapeDefinition(Aspect,
		                                             0,
		                                             double.PositiveInfinity,
		                                             Length1,
		                                             string.Empty,
		                                             Rotation,
		                                             transformationMatrix.Transform(new Vector3D(0, 0, 0)));

		//Side 2
		yield return new LinearHandleShapeDefinition(Aspect,
		                                             0,
		                                             double.PositiveInfinity,
		                                             Length2,
		                                             string.Empty,
		                                             (rotationMatrix *
		                                              new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(),
		                                             transformationMatrix.Transform(new Vector3D(0, -Length2 / 2, 0)));
	}

	public override IEnumerable<Vector3D> GetCornerPoints()
	{
		GetCornerPoints(out var a, out var b, out var c, out var d);
		yield return a;
		yield return b;
		yield return c;
		yield return d;
	}

	/// <summary>
	/// Local corners are (0, L2/2), (0, −L2/2), (L1, −L2/2) and (L1, L2/2), placed by rotation
	/// Rotation.Z and translation (Translation.X, Translation.Y). With L1 = 4, L2 = 2, no rotation
	/// and translation (1, 1) they become (1, 2), (1, 0), (5, 0) and (5, 2).
	/// </summary>
	private void GetCornerPoints(out Vector2D a, out Vector2D b, out Vector2D c, out Vector2D d)
	{
		var m = new Matrix3D(Rotation.Z, new Vector2D(Translation.X, Translation.Y));
		a = m * new Vector2D(0, Length2 / 2);
		b = m * new Vector2D(0, -Length2 / 2);
		c = m * new Vector2D(Length1, -Length2 / 2);
		d = m * new Vector2D(Length1, Length2 / 2);
	}

	/// <summary>
	/// One midpoint per edge, in edge order; for the example above the first is (1, 1).
	/// </summary>
	public override IEnumerable<Vector3D> GetMidPoints()
	{
		foreach (var e in GetEdges())
		{
			yield return (e.Vertices[0] + e.Vertices[1]) / 2;
		}
	}

	public override PseudoMesh GetMesh(int quality)
	{ throw new NotImplementedException(); }

	/// <summary>
	/// Returns the four corners and then the first again, giving five points for a closed outline.
	/// </summary>
	public override IEnumerable<Vector2D> GetPath(int quality)
	{
		GetCornerPoints(out var tlp,
		                out var blp,
		                out var tpr,
		                out var bpr);
		yield return tlp;
		yield return blp;
		yield return tpr;
		yield return bpr;
		yield return tlp;
	}

	public override Vector3D GetCenter()
	{ throw new NotImplementedException(); }

	/// <summary>
	/// Emits one command with both lengths, all three rotation angles converted by Helper.ToDeg,
	/// and the three translation components.
	/// </summary>
	public override IEnumerable<string> CommandString()
	{
		yield return CommandString(Aspect,
		                           "PlaceBox2D",
		                           Length1,
		                           Length2,
		                           Helper.ToDeg(Rotation.X),
		                           Helper.ToDeg(Rotation.Y),
		                           Helper.ToDeg(Rotation.Z),
		                           Translation.X,
		                           Translation.Y,
		                           Translation.Z);
	}

	/// <summary>
	/// Reports zero triangles for every quality, in line with SupportsMeshGeneration being false.
	/// </summary>
	public override int TriangleCount(int quality)
	{ return 0; }
}
