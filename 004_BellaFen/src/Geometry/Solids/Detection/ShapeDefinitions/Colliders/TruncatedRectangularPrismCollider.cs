/*
 * Checks containment against the box that GetBounds(10, false) gives for the truncated prism,
 * expanded by offset; points beside its narrower end still count as inside.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class TruncatedRectangularPrismCollider : Collider
{
	private readonly TruncatedRectangularPrismShapeDefinition _truncatedRectangularPrismShapeDefinition;

	public TruncatedRectangularPrismCollider(TruncatedRectangularPrismShapeDefinition truncatedRectangularPrismShapeDefinition)
	{
		_truncatedRectangularPrismShapeDefinition = truncatedRectangularPrismShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _truncatedRectangularPrismShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
