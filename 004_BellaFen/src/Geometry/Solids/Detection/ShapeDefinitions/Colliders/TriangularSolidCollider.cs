/*
 * Approximates the triangular solid by its GetBounds(10, false) box, grown by offset, so points in
 * the box beyond the sloped faces also count.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class TriangularSolidCollider : Collider
{
	private readonly TriangularSolidShapeDefinition _triangularSolidShapeDefinition;

	public TriangularSolidCollider(TriangularSolidShapeDefinition triangularSolidShapeDefinition)
	{
		_triangularSolidShapeDefinition = triangularSolidShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _triangularSolidShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
