/*
 * Tests whether a world point lies in a torus segment with a rectangular cross-section. The point
 * is mapped into the local frame by the inverse placement built in the constructor. It then passes
 * a Z slab of height Length2, a ring of width Length1 around the centre (0, Radius), and an
 * angular sweep from 0 to Angle.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class RectangularTorusCollider : Collider
{
	private readonly RectangularTorusShapeDefinition _rectangularTorusShapeDefinition;
	private          Matrix4D                        _inverse;

	public RectangularTorusCollider(RectangularTorusShapeDefinition rectangularTorusShapeDefinition)
	{
		_rectangularTorusShapeDefinition = rectangularTorusShapeDefinition;
		_inverse = new Matrix4D(_rectangularTorusShapeDefinition.Rotation, _rectangularTorusShapeDefinition.Translation)
		          .Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var local3D = _inverse.Transform(vector3D);

		//Should be within
		if (local3D.Z < -_rectangularTorusShapeDefinition.Length2 / 2 - offset ||
		    local3D.Z > _rectangularTorusShapeDefinition.Length2 / 2 + offset)
		{
			return false;
		}

		//Check that the point lies beside the torus
		var radial = new Vector3D(local3D.X, local3D.Y - _rectangularTorusShapeDefinition.Radius, 0);
		// The inner ring limit uses no offset, so only the outer limit and the Z slab are widened.
		// With Radius = 5 and Length1 = 2, radial distances below 4 fail here.
		if (radial.Magnitude < _rectangularTorusShapeDefinition.Radius - _rectangularTorusShapeDefinition.Length1 / 2)
		{
			return false;
		}

		// Continuing the example, with offset 0.1 a distance of 6.05 passes because 5.95 ≤ 6.
		if (radial.Magnitude - offset > _rectangularTorusShapeDefinition.Radius + _rectangularTorusShapeDefinition.Length1 / 2)
		{
			return false;
		}

		// Angle is 0 at the local origin, where radial is (0, −Radius), and grows with the sweep;
		// negative Atan2 results are shifted by 2π so the comparison with Angle works over a full
		// turn.
		var testAngle = System.Math.Atan2(radial.X, -radial.Y);
		if (testAngle < 0)
		{
			testAngle += 2 * System.Math.PI;
		}
		if (testAngle > _rectangularTorusShapeDefinition.Angle)
		{
			return false;
		}

		return true;
	}
}
