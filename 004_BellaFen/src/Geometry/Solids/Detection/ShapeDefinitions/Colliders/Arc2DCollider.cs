/*
 * Collider for a 2D arc shape: the constructor inverts the shape's rotation and translation into
 * _inverse, and Contains returns true for any point and offset without consulting either field.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class Arc2DCollider : Collider
{
	private readonly Arc2DShapeDefinition _arcShapeDefinition;
	private          Matrix4D             _inverse;

	public Arc2DCollider(Arc2DShapeDefinition arcShapeDefinition)
	{
		_arcShapeDefinition = arcShapeDefinition;
		_inverse = new Matrix4D(_arcShapeDefinition.Rotation, _arcShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		return true;
	}
}
