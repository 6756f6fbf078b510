using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// 4×4 transformation matrix for column vectors, stored column-major as OpenGL stores it: the
    /// flat index of row r, column c is c * 4 + r, so elements 12, 13 and 14 hold the translation.
    /// Euler angles are in radians and build R = Rz(z) · Ry(y) · Rx(x). A * B applies B first.
    /// Operators and the conversions return new matrices; only the indexer and SetColumn change one.
    /// </summary>
    [Serializable]
    public class Matrix4D
    {
        private readonly double[] _elements = new double[16];

        /// <summary>
        /// The identity matrix.
        /// </summary>
        public Matrix4D()
        {
            _elements[0] = _elements[5] = _elements[10] = _elements[15] = 1;
        }

        /// <summary>
        /// Rotates about the origin by the Euler angles (radians), then translates.
        /// </summary>
        public Matrix4D(Vector3D rotation, Vector3D translation) : this()
        {
            double cx = Math.Cos(rotation.X), sx = Math.Sin(rotation.X);
            double cy = Math.Cos(rotation.Y), sy = Math.Sin(rotation.Y);
            double cz = Math.Cos(rotation.Z), sz = Math.Sin(rotation.Z);
            this[0] = cz * cy;
            this[1] = sz * cy;
            this[2] = -sy;
            this[4] = cz * sy * sx - sz * cx;
            this[5] = sz * sy * sx + cz * cx;
            this[6] = cy * sx;
            this[8] = cz * sy * cx + sz * sx;
            this[9] = sz * sy * cx - cz * sx;
            this[10] = cy * cx;
            this[12] = translation.X;
            this[13] = translation.Y;
            this[14] = translation.Z;
        }

        public Matrix4D(Vector3D rotation) : this(rotation, Vector3D.Zero)
        {
        }

        public Matrix4D(double rotationX, double rotationY, double rotationZ, double translationX, double translationY, double translationZ)
            : this(new Vector3D(rotationX, rotationY, rotationZ), new Vector3D(translationX, translationY, translationZ))
        {
        }

        public static Matrix4D Identity => new Matrix4D();

        public double this[int i]
        {
            get => _elements[i];
            set => _elements[i] = value;
        }

        public double M03 => _elements[12];

        public double M13 => _elements[13];

        public double M23 => _elements[14];

        /// <summary>
        /// The 16 elements in column-major order, as glMultMatrixd takes them.
        /// </summary>
        public double[] OpenGlMatrix => (double[])_elements.Clone();

        private double Get(int row, int column) => _elements[column * 4 + row];

        /// <summary>
        /// Rotates and translates a point.
        /// </summary>
        public Vector3D Transform(Vector3D v)
        {
            return Rotate(v) + Translation();
        }

        /// <summary>
        /// Applies only the rotating part, as for a direction or a normal.
        /// </summary>
        public Vector3D Rotate(Vector3D v)
        {
            return new Vector3D(
                Get(0, 0) * v.X + Get(0, 1) * v.Y + Get(0, 2) * v.Z,
                Get(1, 0) * v.X + Get(1, 1) * v.Y + Get(1, 2) * v.Z,
                Get(2, 0) * v.X + Get(2, 1) * v.Y + Get(2, 2) * v.Z);
        }

        public Vector3D Translation()
        {
            return new Vector3D(M03, M13, M23);
        }

        /// <summary>
        /// Euler angles (radians) that give this rotation back through the constructor.
        /// </summary>
        public Vector3D Angles()
        {
            double sinY = -Get(2, 0);
            double y = Math.Asin(Math.Max(-1.0, Math.Min(1.0, sinY)));
            if (Math.Abs(sinY) > 1 - 1e-12)
            {
                // Gimbal lock: only x ± z is fixed, so x is taken as 0.
                return new Vector3D(0, y, Math.Atan2(-Get(0, 1), Get(1, 1)));
            }
            return new Vector3D(Math.Atan2(Get(2, 1), Get(2, 2)), y, Math.Atan2(Get(1, 0), Get(0, 0)));
        }

        public Vector4D GetColumn(int i)
        {
            return new Vector4D(_elements[i * 4], _elements[i * 4 + 1], _elements[i * 4 + 2], _elements[i * 4 + 3]);
        }

        /// <summary>
        /// Sets the first three rows of column i; the fourth row is kept.
        /// </summary>
        public void SetColumn(int i, Vector3D v)
        {
            _elements[i * 4] = v.X;
            _elements[i * 4 + 1] = v.Y;
            _elements[i * 4 + 2] = v.Z;
        }

        public void SetColumn(int i, Vector4D v)
        {
            SetColumn(i, (Vector3D)v);
            _elements[i * 4 + 3] = v.W;
        }

        /// <summary>
        /// The inverse matrix (Gauss-Jordan elimination); a singular matrix gives NaN elements.
        /// </summary>
        public Matrix4D Inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        a[r, c] = Get(r, c);
                    }
                    a[r, r + 4] = 1;
                }
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; r++)
                    {
                        if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c])) pivot = r;
                    }
                    for (int k = 0; k < 8; k++)
                    {
                        double swap = a[c, k];
                        a[c, k] = a[pivot, k];
                        a[pivot, k] = swap;
                    }
                    double divisor = a[c, c];
                    for (int k = 0; k < 8; k++)
                    {
                        a[c, k] /= divisor;
                    }
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c) continue;
                        double factor = a[r, c];
                        for (int k = 0; k < 8; k++)
                        {
                            a[r, k] -= factor * a[c, k];
                        }
                    }
                }
                var inverse = new Matrix4D();
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        inverse[c * 4 + r] = a[r, c + 4];
                    }
                }
                return inverse;
            }
        }

        /// <summary>
        /// The product applies b first, then a.
        /// </summary>
        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            var product = new Matrix4D();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.Get(r, k) * b.Get(k, c);
                    }
                    product[c * 4 + r] = sum;
                }
            }
            return product;
        }

        public static Vector4D operator *(Matrix4D m, Vector4D v)
        {
            return new Vector4D(
                m.Get(0, 0) * v.X + m.Get(0, 1) * v.Y + m.Get(0, 2) * v.Z + m.Get(0, 3) * v.W,
                m.Get(1, 0) * v.X + m.Get(1, 1) * v.Y + m.Get(1, 2) * v.Z + m.Get(1, 3) * v.W,
                m.Get(2, 0) * v.X + m.Get(2, 1) * v.Y + m.Get(2, 2) * v.Z + m.Get(2, 3) * v.W,
                m.Get(3, 0) * v.X + m.Get(3, 1) * v.Y + m.Get(3, 2) * v.Z + m.Get(3, 3) * v.W);
        }
    }
}
