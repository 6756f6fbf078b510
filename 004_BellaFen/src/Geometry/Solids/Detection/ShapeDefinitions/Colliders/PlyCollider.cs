/*
 * Approximates containment for this shape by its bounds: each Contains call builds them with
 * GetBounds(10, false), calls Expand(offset), and tests the world point.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class PlyCollider : Collider
{
	private readonly PlyShapeDefinition _plyShapeDefinition;

	public PlyCollider(PlyShapeDefinition plyShapeDefinition)
	{
		_plyShapeDefinition = plyShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _plyShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
