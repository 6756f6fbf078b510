/*
 * Tests whether a world point lies in a thin tube swept along a circular arc. The point is first
 * moved into the arc's local frame by the inverted placement matrix built once in the constructor.
 * It must then pass three checks in order: a slab in Z, a ring around the arc centre (0, Radius),
 * and an angular range from 0 to the shape's Angle.
 */
using System;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class ArcCollider : Collider
{
	private readonly ArcShapeDefinition _arcShapeDefinition;
	private          Matrix4D           _inverse;

	public ArcCollider(ArcShapeDefinition arcShapeDefinition)
	{
		_arcShapeDefinition = arcShapeDefinition;
		_inverse = new Matrix4D(_arcShapeDefinition.Rotation, _arcShapeDefinition.Translation).Inverse;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		// Fixed tube diameter in local units; the slab test below keeps only points with |Z| ≤
		// 0.005.
		var    l       = 0.01;
		var    local3D = _inverse.Transform(vector3D);
		double d2z;

		//Should be within
		if (local3D.Z < -l / 2 || local3D.Z > l / 2)
		{
			return false;
		}

		// Half-width of the tube's round cross-section at this height: 0.005 at Z = 0, shrinking
		// to 0 at Z = ±0.005, so the ring narrows towards the slab faces.
		d2z = Math.Sqrt(Math.Pow(l / 2, 2) - Math.Pow(local3D.Z, 2));
		//Check that the point lies beside the torus
		var radial = new Vector3D(local3D.X, local3D.Y - _arcShapeDefinition.Radius, 0);
		if (radial.Magnitude < _arcShapeDefinition.Radius - d2z)
		{
			return false;
		}

		if (radial.Magnitude > _arcShapeDefinition.Radius + d2z)
		{
			return false;
		}

		// Atan2(x, −y) measures the sweep from the local origin, where radial is (0, −Radius) and
		// the angle is 0; the point (Radius, Radius) gives radial (Radius, 0) and an angle of π/2.
		// Negative results are wrapped into [0, 2π) before comparing with Angle.
		var testAngle = Math.Atan2(radial.X, -radial.Y);
		if (testAngle < 0)
		{
			testAngle += 2 * Math.PI;
		}
		if (testAngle > _arcShapeDefinition.Angle)
		{
			return false;
		}

		return true;
	}
}
