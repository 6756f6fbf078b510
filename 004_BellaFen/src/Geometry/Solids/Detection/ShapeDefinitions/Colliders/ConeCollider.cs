/*
 * Containment test for a truncated cone along local X. The world point is moved into the cone
 * frame by the inverse placement matrix built in the constructor, checked against the axial range
 * widened by offset, then its distance from the X axis is compared with the radius interpolated
 * between the two end diameters.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class ConeCollider : Collider
{
	private readonly ConeShapeDefinition _coneShapeDefinition;
	private          Matrix4D            _inverse;

	public ConeCollider(ConeShapeDefinition coneShapeDefinition)
	{
		_coneShapeDefinition = coneShapeDefinition;
		_inverse = new Matrix4D(_coneShapeDefinition.Rotation, _coneShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var localPoint = _inverse.Transform(vector3D);

		if (localPoint.X < 0 - offset || localPoint.X > _coneShapeDefinition.Length + offset)
		{
			return false;
		}

		var radialPoint = new Vector3D(0, localPoint.Y, localPoint.Z);
		// Radius grows linearly from Diameter1/2 at X = 0 to Diameter2/2 at X = Length. For
		// Diameter1 = 2, Diameter2 = 4, Length = 10 and X = 5, the limit is 1.5; a radial distance
		// of 1.55 with offset 0.1 passes.
		return radialPoint.Magnitude - offset <= _coneShapeDefinition.Diameter1 / 2 + (_coneShapeDefinition.Diameter2 / 2 - _coneShapeDefinition.Diameter1 / 2) * (localPoint.X / _coneShapeDefinition.Length);
	}
}
