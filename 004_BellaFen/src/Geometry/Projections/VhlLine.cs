/*
 * Holds one visible 2D line piece and its thickness, as produced by VhlLineBlock.Lines.
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Projections
{
    public class VhlLine
    {
        public Vector2D StartPoint;
        public Vector2D EndPoint;
        public int LineThickness;
    }
}
