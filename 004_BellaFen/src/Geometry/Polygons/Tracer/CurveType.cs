/*
 * Marks whether a Spline piece is a straight line or a cubic curve.
 */
namespace BellaFen.Geometry.Polygons.Tracer
{
    public enum CurveType
    {
        Linear = 0,
        Cubic = 1,
    }
}
