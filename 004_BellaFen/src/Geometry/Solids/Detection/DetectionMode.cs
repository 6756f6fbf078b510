/*
 * Lists detection modes: ply or primitives, each alone or with circles, green, or both.
 */
namespace BellaFen.Geometry.Solids.Detection
{
    public enum DetectionMode
    {
        Ply,
        PlyAndCircles,
        Primitives,
        PrimitivesAndCircles,
        PlyAndGreen,
        PlyAndCirclesAndGreen,
        PrimitivesAndGreen,
        PrimitivesAndCirclesAndGreen
    }
}
