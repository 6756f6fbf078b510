/*
 * Approximates containment for this extruded text shape with its bounds: each Contains call
 * rebuilds them with GetBounds(10, false), calls Expand(offset), and tests the world point.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class ExtrudedTextCollider : Collider
{
	private readonly ExtrudedTextShapeDefinition _extrudedTextShapeDefinition;

	public ExtrudedTextCollider(ExtrudedTextShapeDefinition extrudedTextShapeDefinition)
	{
		_extrudedTextShapeDefinition = extrudedTextShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _extrudedTextShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
