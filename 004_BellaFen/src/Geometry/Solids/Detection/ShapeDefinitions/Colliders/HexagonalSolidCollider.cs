/*
 * Approximates containment for this hexagonal shape with its bounds: each Contains call rebuilds
 * them with GetBounds(10, false), calls Expand(offset) on them, and tests the world point against
 * them.
 */
using System.Linq;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class HexagonalSolidCollider : Collider
{
	private readonly HexagonalSolidShapeDefinition _hexagonalSolidShapeDefinition;

	public HexagonalSolidCollider(HexagonalSolidShapeDefinition hexagonalSolidShapeDefinition)
	{
		_hexagonalSolidShapeDefinition = hexagonalSolidShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _hexagonalSolidShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
