using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

/// <summary>
/// Contains is not implemented and always throws.
/// </summary>
public class CableConnectorCollider : Collider
{
	public override bool Contains(Vector3D vector3D, double offset)
	{
		throw new System.NotImplementedException();
	}
}
