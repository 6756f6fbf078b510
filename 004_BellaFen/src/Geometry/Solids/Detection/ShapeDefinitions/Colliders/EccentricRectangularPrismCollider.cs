/*
 * Approximates containment for this prism shape with its bounds: each Contains call rebuilds them
 * via GetBounds(10, false), calls Expand(offset), and tests the world point, not its exact
 * surface.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public class EccentricRectangularPrismCollider : Collider
{
	private readonly EccentricRectangularPrismShapeDefinition _eccentricRectangularPrismShapeDefinition;

	public EccentricRectangularPrismCollider(EccentricRectangularPrismShapeDefinition eccentricRectangularPrismShapeDefinition)
	{
		_eccentricRectangularPrismShapeDefinition = eccentricRectangularPrismShapeDefinition;
	}

	public override bool Contains(Vector3D vector3D, double offset)
	{
		var bounds = _eccentricRectangularPrismShapeDefinition.GetBounds(10, false);
		bounds.Expand(offset);
		return bounds.Contains(vector3D);
	}
}
