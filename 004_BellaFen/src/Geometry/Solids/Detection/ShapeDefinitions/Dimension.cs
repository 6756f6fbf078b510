/*
 * Classes a shape as 2D or 3D; Unknown, listed first, is the default value.
 */
namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public enum Dimension
    {
        Unknown,
        TwoD,
        ThreeD
    }
}
