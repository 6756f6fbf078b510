/*
 * Tests a point against the segment's box from GetBounds(10, false), grown by offset; any point
 * inside that box counts as contained, including its corners beyond the curved surface.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class SphericalSegmentCollider : Collider
{
	private readonly SphericalSegmentShapeDefinition _sphericalSegmentShapeDefinition;

	public SphericalSegmentCollider(SphericalSegmentShapeDefinition sphericalSegmentShapeDefinition)
	{
		_sphericalSegmentShapeDefinition = sphericalSegmentShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _sphericalSegmentShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
