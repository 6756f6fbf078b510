/*
 * Holds a flat circle as a centre position and a radius.
 */
namespace BellaFen.Algebra
{
    public struct Circle2D
    {
        public Vector2D Position;
        public double Radius;
    }
}
