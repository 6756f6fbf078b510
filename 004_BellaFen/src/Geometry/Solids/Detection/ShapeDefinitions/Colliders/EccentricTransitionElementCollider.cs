/*
 * Approximates containment for this transition-element shape by its bounds: each Contains call
 * rebuilds them via GetBounds(10, false), calls Expand(offset) on them, and tests the
 * untransformed world point against them.
 */
using System.Linq;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class EccentricTransitionElementCollider : Collider
{
	private readonly EccentricTransitionElementShapeDefinition _eccentricTransitionElementShapeDefinition;

	public EccentricTransitionElementCollider(EccentricTransitionElementShapeDefinition eccentricTransitionElementShapeDefinition)
	{
		_eccentricTransitionElementShapeDefinition = eccentricTransitionElementShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _eccentricTransitionElementShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
