/*
 * Treats the transition element as the box from GetBounds(10, false), widened by offset, and
 * reports whether the point lies within it.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class TransitionElementCollider : Collider
{
	private readonly TransitionElementShapeDefinition _transitionElementShapeDefinition;

	public TransitionElementCollider(TransitionElementShapeDefinition transitionElementShapeDefinition)
	{
		_transitionElementShapeDefinition = transitionElementShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _transitionElementShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
