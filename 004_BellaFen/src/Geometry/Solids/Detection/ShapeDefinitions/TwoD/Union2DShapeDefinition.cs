/*
 * Groups child shape definitions under one rotation and translation in 2D. Only CommandString
 * produces output: one opening command, then every command of each child in order, then a closing
 * command. All Supports flags are false, and every other override throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD;

public class Union2DShapeDefinition : ShapeDefinition
{
	/// <summary>
	/// Holds the sequence passed to the constructor; CommandString enumerates it again each time it
	/// is itself enumerated.
	/// </summary>
	public IEnumerable<ShapeDefinition> Shapes { get; }
	public override Dimension Dimension => Dimension.TwoD;
	public override ShapeType ShapeType => ShapeType.Union2D;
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
	/// Rotation keeps only the Z angle; the Vector2D translation is assigned straight to the
	/// Vector3D property.
	/// </summary>
	public Union2DShapeDefinition(int aspect, IEnumerable<ShapeDefinition> shapes, double rotation, Vector2D translation)
	{
		this.Aspect = aspect;
		Shapes = shapes;
		Rotation = new Vector3D(0, 0, rotation);
		Translation = translation;
	}

	public override IEnumerable<string> CommandString()
	{
		// Passes zeros for the two length slots and only the Z rotation, converted inline from
		// radians to degrees: π/2 becomes 90.
		yield return CommandString(Aspect,
		                           "PlaceUnion2D",
		                           0,
		                           0,
		                           Rotation.Z*180/Math.PI,
		                           Translation.X,
		                           Translation.Y,
		                           Translation.Z);
		// Child commands are nested in place, so a child union emits its own opening and closing
		// commands between this union's pair.
		foreach (var shape in Shapes)
		{
			foreach (var x in shape.CommandString())
			{
				yield return x;
			}
		}

		// Closes the group opened by PlaceUnion2D; the pair brackets all child output.
		yield return CommandString(Aspect,
		                           "EndUnion2D");
	}

	public override IEnumerable<Circle3D> GetCircles()
	{ throw new NotImplementedException(); }

	public override IEnumerable<Polygon3D> GetEdges()
	{ throw new NotImplementedException(); }

	public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
	{ throw new NotImplementedException(); }

	public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
	{ throw new NotImplementedException(); }

	public override IEnumerable<Vector3D> GetCornerPoints()
	{ throw new NotImplementedException(); }

	public override IEnumerable<Vector3D> GetMidPoints()
	{ throw new NotImplementedException(); }

	public override PseudoMesh GetMesh(int quality)
	{ throw new NotImplementedException(); }

	public override IEnumerable<Vector2D> GetPath(int quality)
	{ throw new NotImplementedException(); }

	public override Vector3D GetCenter()
	{ throw new NotImplementedException(); }

	public override int TriangleCount(int quality)
	{ throw new NotImplementedException(); }

	public override Colliders.Collider GetCollider()
	{ throw new NotImplementedException(); }
}
