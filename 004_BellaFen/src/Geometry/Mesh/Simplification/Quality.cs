/*
 * Holds a 4×4 quadric error matrix built from a plane (a, b, c, d) as the outer product of that
 * vector with itself. Quadrics combine by addition and scaling. Multiplying a quadric by a point
 * gives the squared plane equation at that point, which equals the squared distance when the
 * normal is unit length. MinError solves for the point where the gradient of the error is zero. It
 * borrows a derivative array, a LinearEquationSystem and two 4-element vectors from per-thread
 * pools, and finally blocks return each one even after an early return or an exception.
 */
using BellaFen.Algebra;
using BellaFen.Utils;
using System.Threading;

namespace BellaFen.Geometry.Mesh.Simplification
{
    public struct Quality
    {
        private static readonly ThreadLocal<ObjectPool<double[]>> _derivatePool = new ThreadLocal<ObjectPool<double[]>>(() => new ObjectPool<double[]>(8, doubles => { }, () => new double[16]));
        private static readonly ThreadLocal<ObjectPool<double[]>> _solvePool = new ThreadLocal<ObjectPool<double[]>>(() => new ObjectPool<double[]>(8, doubles => { }, () => new double[4]));
        private static readonly ThreadLocal<ObjectPool<LinearEquationSystem>> _linearEquationSystemPool = new ThreadLocal<ObjectPool<LinearEquationSystem>>(() => new ObjectPool<LinearEquationSystem>(8, system => { }, () => new LinearEquationSystem()));

        /// <summary>
        /// Entries are stored row-major as _mRC, and the default struct holds all zeros, giving
        /// zero error everywhere.
        /// </summary>
        private double _m00, _m01, _m02, _m03;
        private double _m10, _m11, _m12, _m13;
        private double _m20, _m21, _m22, _m23;
        private double _m30, _m31, _m32, _m33;

        public Quality(Vector4D plane) : this(plane.X, plane.Y, plane.Z, plane.W)
        {
        }

        /// <summary>
        /// Entry (r, c) is the product of coefficients r and c, so the matrix is symmetric.
        /// </summary>
        public Quality(double a, double b, double c, double d)
        {
            _m00 = a * a;
            _m01 = a * b;
            _m02 = a * c;
            _m03 = a * d;

            _m10 = b * a;
            _m11 = b * b;
            _m12 = b * c;
            _m13 = b * d;

            _m20 = c * a;
            _m21 = c * b;
            _m22 = c * c;
            _m23 = c * d;
            
            _m30 = d * a;
            _m31 = d * b;
            _m32 = d * c;
            _m33 = d * d;
        }

        /// <summary>
        /// Adds entry by entry, so the quadrics of several planes combine into one whose error is
        /// the sum of theirs.
        /// </summary>
        public static Quality operator +(Quality q0, Quality q1)
        {
            return new Quality
            {
                _m00 = q0._m00 + q1._m00,
                _m01 = q0._m01 + q1._m01,
                _m02 = q0._m02 + q1._m02,
                _m03 = q0._m03 + q1._m03,

                _m10 = q0._m10 + q1._m10,
                _m11 = q0._m11 + q1._m11,
                _m12 = q0._m12 + q1._m12,
                _m13 = q0._m13 + q1._m13,

                _m20 = q0._m20 + q1._m20,
                _m21 = q0._m21 + q1._m21,
                _m22 = q0._m22 + q1._m22,
                _m23 = q0._m23 + q1._m23,
                
                _m30 = q0._m30 + q1._m30,
                _m31 = q0._m31 + q1._m31,
                _m32 = q0._m32 + q1._m32,
                _m33 = q0._m33 + q1._m33
            };
        }

        public static Quality operator *(Quality q0, double multi)
        {
            return new Quality
            {
                _m00 = q0._m00 * multi,
                _m01 = q0._m01 * multi,
                _m02 = q0._m02 * multi,
                _m03 = q0._m03 * multi,

                _m10 = q0._m10 * multi,
                _m11 = q0._m11 * multi,
                _m12 = q0._m12 * multi,
                _m13 = q0._m13 * multi,

                _m20 = q0._m20 * multi,
                _m21 = q0._m21 * multi,
                _m22 = q0._m22 * multi,
                _m23 = q0._m23 * multi,
                
                _m30 = q0._m30 * multi,
                _m31 = q0._m31 * multi,
                _m32 = q0._m32 * multi,
                _m33 = q0._m33 * multi
            };
        }

        public static Quality operator *(double multi, Quality q0)
        {
            return q0 * multi;
        }

        /// <summary>
        /// Evaluates [x y z 1]·Q·[x y z 1]ᵀ. With the plane z = 2, that is (0, 0, 1, -2), the point
        /// (0, 0, 5) gives 5·(5 − 2) + (−10 + 4) = 9, which is (5 − 2)².
        /// </summary>
        public static double operator *(Quality q0, Vector3D p)
        {
            return p.X * (q0._m00 * p.X + q0._m01 * p.Y + q0._m02 * p.Z + q0._m03) +
                   p.Y * (q0._m10 * p.X + q0._m11 * p.Y + q0._m12 * p.Z + q0._m13) +
                   p.Z * (q0._m20 * p.X + q0._m21 * p.Y + q0._m22 * p.Z + q0._m23) +
                   (q0._m30 * p.X + q0._m31 * p.Y + q0._m32 * p.Z + q0._m33);
        }

        /// <summary>
        /// Solves the system whose first three rows are Q's top rows and whose last row is 0 0 0 1,
        /// against (0, 0, 0, 1), and returns the first three parts of the solution. If the
        /// factorization finds no pivot above the threshold, it returns Vector3D.Zero. A single
        /// plane such as z = 2 leaves column 0 all zero and ends there.
        /// </summary>
        public Vector3D MinError()
        {
            var derivative = Derivative();
            try
            {
                var linearEquationSystem = _linearEquationSystemPool.Value.New();
                try
                {
                    linearEquationSystem.Init(derivative);
                    using (linearEquationSystem)
                    {
                        var result = linearEquationSystem.Decompose();
                        // Returning here still runs Dispose from the using block and all the
                        // finally blocks, so every pooled object goes back.
                        if (result == false) return Vector3D.Zero;
                        var res = _solvePool.Value.New();
                        var vec = _solvePool.Value.New();
                        try
                        {
                            // Pooled arrays keep their old values, so both are cleared before vec
                            // becomes (0, 0, 0, 1).
                            for (var i = 0; i < res.Length; i++)
                            {
                                res[i] = 0;
                                vec[i] = 0;
                            }

                            vec[3] = 1;
                            linearEquationSystem.Solve(vec, ref res);
                            return new Vector3D(res[0], res[1], res[2]);
                        }
                        finally
                        {
                            _solvePool.Value.Store(res);
                            _solvePool.Value.Store(vec);
                        }
                    }
                }
                finally
                {
                    _linearEquationSystemPool.Value.Store(linearEquationSystem);
                }
            }
            finally
            {
                _derivatePool.Value.Store(derivative);
            }
        }

        /// <summary>
        /// The last row 0 0 0 1, with right-hand side 1, fixes the fourth unknown at 1. The other
        /// three rows, set to zero, are then the partial derivatives of the symmetric error in x, y
        /// and z.
        /// </summary>
        private double[] Derivative()
        {
            var derivative = _derivatePool.Value.New();
            derivative[0] = _m00;
            derivative[1] = _m01;
            derivative[2] = _m02;
            derivative[3] = _m03;

            derivative[4] = _m10;
            derivative[5] = _m11;
            derivative[6] = _m12;
            derivative[7] = _m13;

            derivative[8] = _m20;
            derivative[9] = _m21;
            derivative[10] = _m22;
            derivative[11] = _m23;

            derivative[12] = 0;
            derivative[13] = 0;
            derivative[14] = 0;
            derivative[15] = 1;
            return derivative;
        }
    }
}
