/*
 * Containment test for a cylinder whose axis is local X, starting at the local origin. The point
 * is mapped into the local frame with an inverse matrix computed once at construction, then
 * checked for an axial range of [−offset, Length + offset] and a radial distance of at most
 * Diameter/2 + offset.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class CylinderCollider : Collider
{
	private readonly CylinderShapeDefinition _cylinderShapeDefinition;
	private          Matrix4D                _inverse;

	public CylinderCollider(CylinderShapeDefinition cylinderShapeDefinition)
	{
		_cylinderShapeDefinition = cylinderShapeDefinition;
		_inverse = new Matrix4D(_cylinderShapeDefinition.Rotation, _cylinderShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var localPoint = _inverse.Transform(vector3D);

		if (localPoint.X < 0 - offset || localPoint.X > _cylinderShapeDefinition.Length + offset)
		{
			return false;
		}

		var radialPoint = new Vector3D(0, localPoint.Y, localPoint.Z);
		// With Diameter = 2 and offset 0.1, a radial distance of 1.05 gives 0.95 ≤ 1 and passes.
		return radialPoint.Magnitude - offset <= _cylinderShapeDefinition.Diameter / 2;
	}
}
