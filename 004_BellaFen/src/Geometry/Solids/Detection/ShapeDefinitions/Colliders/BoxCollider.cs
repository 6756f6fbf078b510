/*
 * Containment test for an oriented box. The world point is mapped into the box's local frame by an
 * inverse placement matrix computed once in the constructor, then compared axis by axis with the
 * box extents, each widened by offset on both sides. The first failing axis returns false at once.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class BoxCollider : Collider
{
	private readonly BoxShapeDefinition _boxShapeDefinition;
	private          Matrix4D           _inverse;

	public BoxCollider(BoxShapeDefinition boxShapeDefinition)
	{
		_boxShapeDefinition = boxShapeDefinition;
		_inverse = new Matrix4D(_boxShapeDefinition.Rotation, _boxShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var localPoint = _inverse.Transform(vector3D);

		// X runs from the box origin along Length1, so the box is one-sided in X but centred in Y
		// and Z.
		if (localPoint.X < 0 - offset || localPoint.X > _boxShapeDefinition.Length1 + offset)
		{
			return false;
		}

		// Y is bounded by Length3 and Z by Length2, not the other way round; swapping them changes
		// which side of a non-cubic box is tested.
		if (localPoint.Y < -_boxShapeDefinition.Length3 / 2 - offset ||
		    localPoint.Y > _boxShapeDefinition.Length3 / 2 + offset)
		{
			return false;
		}

		if (localPoint.Z < -_boxShapeDefinition.Length2 / 2 - offset ||
		    localPoint.Z > _boxShapeDefinition.Length2 / 2 + offset)
		{
			return false;
		}

		return true;
	}
}
