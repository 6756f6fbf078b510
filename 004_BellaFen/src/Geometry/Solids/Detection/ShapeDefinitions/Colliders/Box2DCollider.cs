/*
 * Containment test for a flat rectangle placed by a rotation and translation. The world point is
 * mapped into the rectangle's local frame with an inverse matrix computed once in the constructor,
 * then checked against the local extents widened by offset; local Z is not checked.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class Box2DCollider : Collider
{
	private readonly Box2DShapeDefinition _box2DShapeDefinition;
	private          Matrix4D             _inverse;

	public Box2DCollider(Box2DShapeDefinition box2DShapeDefinition)
	{
		_box2DShapeDefinition = box2DShapeDefinition;
		_inverse = new Matrix4D(_box2DShapeDefinition.Rotation, _box2DShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var localPoint = _inverse.Transform(vector3D);

		// The rectangle starts at local X = 0 and is centred on Y. For Length1 = 4, Length2 = 2
		// and offset 0.1, local (4.05, 0.9) passes both checks, while (4.2, 0) fails this one.
		if (localPoint.X < 0 - offset || localPoint.X > _box2DShapeDefinition.Length1 + offset)
		{
			return false;
		}

		if (localPoint.Y < -_box2DShapeDefinition.Length2 / 2 - offset ||
		    localPoint.Y > _box2DShapeDefinition.Length2 / 2 + offset)
		{
			return false;
		}

		return true;
	}
}
