/*
 * Base type for point containment tests widened by a tolerance offset.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

public abstract class Collider
{
	public abstract bool Contains(Vector3D vector3D, double offset);
}
