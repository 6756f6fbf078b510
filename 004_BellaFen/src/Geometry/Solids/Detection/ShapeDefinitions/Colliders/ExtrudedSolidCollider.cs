/*
 * Approximates containment for this extruded shape with its bounds: each Contains call rebuilds
 * them with GetBounds(10, false), calls Expand(offset), and tests the world point.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class ExtrudedSolidCollider : Collider
{
	private readonly ExtrudedSolidShapeDefinition _extrudedSolidShapeDefinition;

	public ExtrudedSolidCollider(ExtrudedSolidShapeDefinition extrudedSolidShapeDefinition)
	{
		_extrudedSolidShapeDefinition = extrudedSolidShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _extrudedSolidShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
