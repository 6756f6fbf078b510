/*
 * Approximates containment for this rotational shape with its bounds: each Contains call rebuilds
 * them with GetBounds(10, false), calls Expand(offset), and tests the world point against them.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class RotationalSolidCollider : Collider
{
	private readonly RotationalSolidShapeDefinition _rotationalSolidShapeDefinition;

	public RotationalSolidCollider(RotationalSolidShapeDefinition rotationalSolidShapeDefinition)
	{
		_rotationalSolidShapeDefinition = rotationalSolidShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _rotationalSolidShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
