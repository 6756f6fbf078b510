using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class SphereCollider : Collider
{
	private readonly SphereShapeDefinition _sphereShapeDefinition;

	public SphereCollider(SphereShapeDefinition sphereShapeDefinition)
	{
		_sphereShapeDefinition = sphereShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		// The sphere is centred on Translation; the offset widens the radius by the tolerance.
		return (vector3D - _sphereShapeDefinition.Translation).Magnitude - offset <= _sphereShapeDefinition.Diameter / 2;
	}
}
