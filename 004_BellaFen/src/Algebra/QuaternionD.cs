using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Rotation quaternion w + xi + yj + zk.
    /// </summary>
    [Serializable]
    public struct QuaternionD
    {
        public double W;
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// The 3×3 rotation matrix [row, column] for column vectors; the quaternion is normalised first.
        /// </summary>
        public double[,] Convert2Rot()
        {
            double n = Math.Sqrt(W * W + X * X + Y * Y + Z * Z);
            double w = W / n, x = X / n, y = Y / n, z = Z / n;
            return new[,]
            {
                { 1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y) },
                { 2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x) },
                { 2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y) }
            };
        }
    }
}
