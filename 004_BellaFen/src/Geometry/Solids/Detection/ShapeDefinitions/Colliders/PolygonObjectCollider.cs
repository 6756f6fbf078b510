/*
 * Approximates containment for this polygon shape with its bounds: each Contains call rebuilds
 * them with GetBounds(10, false), calls Expand(offset), and tests the world point against them.
 */
using System.Linq;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class PolygonObjectCollider : Collider
{
	private readonly PolygonObjectShapeDefinition _polygonObjectShapeDefinition;

	public PolygonObjectCollider(PolygonObjectShapeDefinition polygonObjectShapeDefinition)
	{
		_polygonObjectShapeDefinition = polygonObjectShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _polygonObjectShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
