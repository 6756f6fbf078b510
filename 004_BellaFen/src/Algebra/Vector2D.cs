using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Mutable 2D vector. Equality compares the exact values.
    /// </summary>
    [Serializable]
    public struct Vector2D : IEquatable<Vector2D>
    {
        public double X { get; set; }

        public double Y { get; set; }

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vector2D(Vector2D vector) : this(vector.X, vector.Y)
        {
        }

        public double Magnitude => Math.Sqrt(X * X + Y * Y);

        /// <summary>
        /// The unit vector of the same direction; the zero vector stays zero.
        /// </summary>
        public Vector2D Normalized
        {
            get
            {
                double magnitude = Magnitude;
                return magnitude > 0 ? this / magnitude : new Vector2D();
            }
        }

        /// <summary>
        /// Angle between the two directions in radians, 0 to π; NaN when either is zero.
        /// </summary>
        public double AngleTo(Vector2D other)
        {
            double cosine = (X * other.X + Y * other.Y) / (Magnitude * other.Magnitude);
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosine)));
        }

        public static Vector2D Min(Vector2D a, Vector2D b) => new Vector2D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));

        public static Vector2D Max(Vector2D a, Vector2D b) => new Vector2D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));

        public UnityEngine.Vector2 ToVector2()
        {
            return new UnityEngine.Vector2((float)X, (float)Y);
        }

        public static Vector2D operator +(Vector2D a, Vector2D b) => new Vector2D(a.X + b.X, a.Y + b.Y);

        public static Vector2D operator -(Vector2D a, Vector2D b) => new Vector2D(a.X - b.X, a.Y - b.Y);

        public static Vector2D operator *(Vector2D a, double d) => new Vector2D(a.X * d, a.Y * d);

        public static Vector2D operator *(double d, Vector2D a) => a * d;

        public static Vector2D operator /(Vector2D a, double d) => new Vector2D(a.X / d, a.Y / d);

        public static bool operator ==(Vector2D a, Vector2D b) => a.Equals(b);

        public static bool operator !=(Vector2D a, Vector2D b) => !a.Equals(b);

        public bool Equals(Vector2D other) => X.Equals(other.X) && Y.Equals(other.Y);

        public override bool Equals(object obj) => obj is Vector2D other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                // Adding 0.0 turns -0.0 into 0.0, which Equals treats as the same value.
                return (X + 0.0).GetHashCode() * 397 ^ (Y + 0.0).GetHashCode();
            }
        }
    }
}
