using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Mutable 3D vector in the engineering frame (Z up). Between two vectors, * and ^ are the
    /// cross product; the dot product is the static Dot. Equality compares the exact values.
    /// </summary>
    [Serializable]
    public struct Vector3D : IEquatable<Vector3D>
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public static Vector3D Zero => new Vector3D(0, 0, 0);

        // The engine's directions are Y up; the engineering frame is Z up.
        public static Vector3D UnityForward => new Vector3D(0, 0, 1);

        public static Vector3D UnityBack => new Vector3D(0, 0, -1);

        public static Vector3D UnityUp => new Vector3D(0, 1, 0);

        public static Vector3D UnityDown => new Vector3D(0, -1, 0);

        public static Vector3D Right => new Vector3D(1, 0, 0);

        public static Vector3D Left => new Vector3D(-1, 0, 0);

        public Vector3D(double x, double y, double z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3D(Vector3D vector) : this(vector.X, vector.Y, vector.Z)
        {
        }

        /// <summary>
        /// The vector from one point to another (to − from).
        /// </summary>
        public Vector3D(Vector3D from, Vector3D to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z)
        {
        }

        public double this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        throw new IndexOutOfRangeException("Vector3D has the indices 0 to 2.");
                }
            }
        }

        public double SqrMagnitude => X * X + Y * Y + Z * Z;

        public double Magnitude => Math.Sqrt(SqrMagnitude);

        /// <summary>
        /// The unit vector of the same direction; the zero vector stays zero.
        /// </summary>
        public Vector3D Normalized
        {
            get
            {
                double magnitude = Magnitude;
                return magnitude > 0 ? this / magnitude : Zero;
            }
        }

        public void Normalize()
        {
            this = Normalized;
        }

        public static Vector3D Normalize(Vector3D vector)
        {
            return vector.Normalized;
        }

        public static double Dot(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>
        /// Angle between the two directions in radians, 0 to π; NaN when either is zero.
        /// </summary>
        public double AngleTo(Vector3D other)
        {
            double cosine = Dot(this, other) / (Magnitude * other.Magnitude);
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosine)));
        }

        public double DistanceTo(Vector3D other)
        {
            return (other - this).Magnitude;
        }

        public bool AlmostEqualsZero()
        {
            const double tolerance = 1e-9;
            return Math.Abs(X) < tolerance && Math.Abs(Y) < tolerance && Math.Abs(Z) < tolerance;
        }

        /// <summary>
        /// Moves this point by the matrix (rotation and translation), in place.
        /// </summary>
        public void TransformBy(Matrix4D matrix)
        {
            this = matrix.Transform(this);
        }

        public Vector3D ToDeg()
        {
            return new Vector3D(BellaFen.Helper.ToDeg(X), BellaFen.Helper.ToDeg(Y), BellaFen.Helper.ToDeg(Z));
        }

        /// <summary>
        /// Swaps Y and Z, which turns engine coordinates (Y up) into engineering ones (Z up) and back.
        /// </summary>
        public Vector3D ToEngineeringCoordinates()
        {
            return new Vector3D(X, Z, Y);
        }

        public UnityEngine.Vector3 ToVector3()
        {
            return new UnityEngine.Vector3((float)X, (float)Y, (float)Z);
        }

        /// <summary>
        /// Euler angles (radians) of the rotation that turns the X axis onto this direction, as
        /// new Matrix4D(rotation) takes them.
        /// </summary>
        public Vector3D NormalToRotation()
        {
            Vector3D normal = Normalized;
            return new Vector3D(0, -Math.Asin(Math.Max(-1.0, Math.Min(1.0, normal.Z))), Helper.SaveAtan2(normal.Y, normal.X));
        }

        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3D operator -(Vector3D a, Vector3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3D operator -(Vector3D a) => new Vector3D(-a.X, -a.Y, -a.Z);

        /// <summary>
        /// Cross product.
        /// </summary>
        public static Vector3D operator *(Vector3D a, Vector3D b) =>
            new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        /// <summary>
        /// Cross product, as *.
        /// </summary>
        public static Vector3D operator ^(Vector3D a, Vector3D b) => a * b;

        public static Vector3D operator *(Vector3D a, double d) => new Vector3D(a.X * d, a.Y * d, a.Z * d);

        public static Vector3D operator *(double d, Vector3D a) => a * d;

        public static Vector3D operator /(Vector3D a, double d) => new Vector3D(a.X / d, a.Y / d, a.Z / d);

        public static bool operator ==(Vector3D a, Vector3D b) => a.Equals(b);

        public static bool operator !=(Vector3D a, Vector3D b) => !a.Equals(b);

        public static implicit operator Vector3D(Vector2D v) => new Vector3D(v.X, v.Y, 0);

        public static explicit operator Vector3D(Vector4D v) => new Vector3D(v.X, v.Y, v.Z);

        /// <summary>
        /// A direction: W is 0, so a matrix product leaves out the translation.
        /// </summary>
        public static explicit operator Vector4D(Vector3D v) => new Vector4D(v.X, v.Y, v.Z, 0);

        public bool Equals(Vector3D other) => X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);

        public override bool Equals(object obj) => obj is Vector3D other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                // Adding 0.0 turns -0.0 into 0.0, which Equals treats as the same value.
                int hash = (X + 0.0).GetHashCode();
                hash = hash * 397 ^ (Y + 0.0).GetHashCode();
                return hash * 397 ^ (Z + 0.0).GetHashCode();
            }
        }
    }
}
