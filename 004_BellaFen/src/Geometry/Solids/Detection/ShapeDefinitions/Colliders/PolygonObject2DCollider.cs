/*
 * Collider for a 2D polygon: the constructor stores the shape and inverts its placement into
 * _inverse, and Contains returns true for any point and offset.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class PolygonObject2DCollider : Collider
{
	private readonly PolygonObject2DShapeDefinition _shape;
	private          Matrix4D                       _inverse;

	public PolygonObject2DCollider(PolygonObject2DShapeDefinition shape)
	{
		_shape = shape;
		_inverse = new Matrix4D(_shape.Rotation, _shape.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		return true;
	}
}
