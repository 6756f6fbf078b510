/*
 * Approximates containment for this octagonal shape with its bounds: each Contains call rebuilds
 * them with GetBounds(10, false), calls Expand(offset) on them, and tests the world point against
 * them.
 */
using System.Linq;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class OctagonalSolidCollider : Collider
{
	private readonly OctagonalSolidShapeDefinition _octagonalSolidShapeDefinition;

	public OctagonalSolidCollider(OctagonalSolidShapeDefinition octagonalSolidShapeDefinition)
	{
		_octagonalSolidShapeDefinition = octagonalSolidShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _octagonalSolidShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
