/*
 * Lists the curve kinds and turn policies used by the tracer.
 */
namespace BellaFen.Geometry.Polygons.Tracer
{
	public enum CurveType {Line, Bezier};
	public enum TurnPolicy {Minority, Majority, Right, Black, White};
}
