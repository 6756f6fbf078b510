/*
 * A point counts as inside the vessel end when it falls within the GetBounds(10, false) box grown
 * by offset.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class VesselEndCollider : Collider
{
	private readonly VesselEndShapeDefinition _vesselEndShapeDefinition;

	public VesselEndCollider(VesselEndShapeDefinition vesselEndShapeDefinition)
	{
		_vesselEndShapeDefinition = vesselEndShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _vesselEndShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
