using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// 2D affine transform: a rotation (radians, counter-clockwise) about the origin followed by a
    /// translation.
    /// </summary>
    [Serializable]
    public class Matrix3D
    {
        private readonly double _cos;
        private readonly double _sin;
        private readonly Vector2D _translation;

        public Matrix3D(double rotation, Vector2D translation)
        {
            _cos = Math.Cos(rotation);
            _sin = Math.Sin(rotation);
            _translation = translation;
        }

        public static Vector2D operator *(Matrix3D m, Vector2D v)
        {
            return new Vector2D(m._cos * v.X - m._sin * v.Y + m._translation.X, m._sin * v.X + m._cos * v.Y + m._translation.Y);
        }
    }
}
