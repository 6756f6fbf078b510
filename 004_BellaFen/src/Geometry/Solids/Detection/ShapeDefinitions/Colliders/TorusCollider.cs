using System;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

/// <summary>
/// Torus section of tube diameter Diameter, swept from the origin about (0, Radius, 0) in the
/// local XY plane through Angle radians, as TorusShapeDefinition builds its mesh.
/// </summary>
public class TorusCollider : Collider
{
	private readonly TorusShapeDefinition _torusShapeDefinition;
	private          Matrix4D             _inverse;

	public TorusCollider(TorusShapeDefinition torusShapeDefinition)
	{
		_torusShapeDefinition = torusShapeDefinition;
		_inverse = new Matrix4D(_torusShapeDefinition.Rotation, _torusShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var local3D = _inverse.Transform(vector3D);
		var radial  = new Vector3D(local3D.X, local3D.Y - _torusShapeDefinition.Radius, 0);

		// Distance from the tube's centre circle, widened by the offset.
		var tube = Math.Sqrt(Math.Pow(radial.Magnitude - _torusShapeDefinition.Radius, 2) + Math.Pow(local3D.Z, 2));
		if (tube - offset > _torusShapeDefinition.Diameter / 2)
		{
			return false;
		}

		// The angle is measured from the local -Y direction around the sweep centre, from 0 to 2π.
		var testAngle = Math.Atan2(radial.X, -radial.Y);
		if (testAngle < 0) testAngle += 2 * Math.PI;
		return testAngle <= _torusShapeDefinition.Angle;
	}
}
