using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Homogeneous vector or plane coefficients (a, b, c, d) kept as X, Y, Z and W.
    /// </summary>
    [Serializable]
    public struct Vector4D
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double W { get; set; }

        public Vector4D(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
