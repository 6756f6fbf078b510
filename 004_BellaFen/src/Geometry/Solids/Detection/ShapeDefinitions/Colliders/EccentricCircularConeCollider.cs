/*
 * Approximates containment for this cone shape with its bounds: every Contains call asks the shape
 * for bounds with arguments 10 and false, calls Expand(offset) on them, and tests the world point
 * against the result.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class EccentricCircularConeCollider : Collider
{
	private readonly EccentricCircularConeShapeDefinition _eccentricCircularConeShapeDefinition;

	public EccentricCircularConeCollider(EccentricCircularConeShapeDefinition eccentricCircularConeShapeDefinition)
	{
		_eccentricCircularConeShapeDefinition = eccentricCircularConeShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _eccentricCircularConeShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
