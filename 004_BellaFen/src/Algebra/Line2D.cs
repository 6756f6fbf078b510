using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Infinite 2D line through two points; equal when the points are equal.
    /// </summary>
    [Serializable]
    public class Line2D : IEquatable<Line2D>
    {
        public Vector2D Start;
        public Vector2D End;

        public Line2D(Vector2D start, Vector2D end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// The crossing point of the two infinite lines; NaN coordinates when they are parallel.
        /// </summary>
        public Vector2D Intersect(Line2D other)
        {
            Vector2D d1 = End - Start, d2 = other.End - other.Start;
            double denominator = d1.X * d2.Y - d1.Y * d2.X;
            if (denominator == 0)
            {
                return new Vector2D(double.NaN, double.NaN);
            }
            Vector2D offset = other.Start - Start;
            double t = (offset.X * d2.Y - offset.Y * d2.X) / denominator;
            return Start + d1 * t;
        }

        public bool Equals(Line2D other) => other is not null && Start == other.Start && End == other.End;

        public override bool Equals(object obj) => Equals(obj as Line2D);

        public override int GetHashCode() => Start.GetHashCode() * 397 ^ End.GetHashCode();
    }
}
