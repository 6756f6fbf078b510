/*
 * Factors a 4×4 row-major matrix into lower and upper triangular parts with partial pivoting, then
 * solves it for a right-hand side. Init keeps the matrix and rents a 16-element factor array and a
 * 4-element row permutation from per-thread pools, resetting both. Decompose fills the factor,
 * Solve uses it, and Dispose hands both arrays back. The input matrix is only read, never written.
 * Calls must follow that order, because the factor and the permutation exist only between Init and
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BellaFen.Utils;

namespace BellaFen.Geometry.Mesh.Simplification
{
    public class LinearEquationSystem : IDisposable
	{
        /// <summary>
        /// Pools are created per thread through ThreadLocal; Dispose stores its arrays into the
        /// pool of whichever thread calls it.
        /// </summary>
        private static readonly ThreadLocal<ObjectPool<double[]>> LinearEquationSystemPool = new ThreadLocal<ObjectPool<double[]>>(() => new ObjectPool<double[]>(8, doubles => { }, () => new double[16]));
        private static readonly ThreadLocal<ObjectPool<int[]>> PivotPool = new ThreadLocal<ObjectPool<int[]>>(() => new ObjectPool<int[]>(8, ints => { }, () => new int[4]));

        /// <summary>
        /// Smallest pivot magnitude accepted; anything below it makes Decompose report the matrix
        /// as singular.
        /// </summary>
        private const double _epsilon = 0.0000001;
        private const int _n = 4;
        private double[] _a;
        private double[] _linearEquationSystem;
        private int[] _pivot;

        public void Init(double[] a)
        {
            _a = a;

            _linearEquationSystem = LinearEquationSystemPool.Value.New();
            for (var i = 0; i < 16; ++i) _linearEquationSystem[i] = 0;

            _pivot = PivotPool.Value.New();
            for (var i = 0; i < _n; ++i) _pivot[i] = i;
        }

        /// <summary>
        /// Works column by column, writing U entries on and above the diagonal and L entries below
        /// it into the same array. L's unit diagonal is implied and not stored. Row i of the factor
        /// belongs to input row _pivot[i].
        /// </summary>
        public bool Decompose()
        {
            for (var j = 0; j < _n; ++j)
            {
                for (var i = 0; i < j; ++i)
                {
                    var sum = _a[GetIndex(_pivot[i], j)];
                    for (var k = 0; k < i; ++k)
                    {
                        sum -= _linearEquationSystem[GetIndex(i, k)] * _linearEquationSystem[GetIndex(k, j)];
                    }

                    _linearEquationSystem[GetIndex(i, j)] = sum;
                }

                double p = 0;
                var imax = j;

                // Finds the row at or below j with the largest remaining magnitude in column j.
                // For example, if column 0 holds 0, 3, -5, 1, row 2 wins, so rows 0 and 2 are
                // swapped in both _pivot and the factor.
                for (var i = j; i < _n; ++i)
                {
                    var sum = _a[GetIndex(_pivot[i], j)];
                    for (var k = 0; k < j; ++k)
                    {
                        sum -= _linearEquationSystem[GetIndex(i, k)] * _linearEquationSystem[GetIndex(k, j)];
                    }

                    sum = Math.Abs(sum);
                    if (p < sum)
                    {
                        p = sum;
                        imax = i;
                    }
                }

                if (p < _epsilon)
                {
                    return false;
                }

                var temp = _pivot[j];
                _pivot[j] = _pivot[imax];
                _pivot[imax] = temp;

                // Swapping whole factor rows also moves their earlier L entries, which keeps them
                // aligned with the swapped _pivot entries.
                SwapRow(_linearEquationSystem, j, imax, _n);
                var diagonal = j;
                // The diagonal is recomputed for the chosen row because the search above kept only
                // absolute values and discarded the signed sums.
                var diagonalSum = _a[GetIndex(_pivot[diagonal], j)];
                for (var k = 0; k < diagonal; ++k)
                {
                    diagonalSum -= _linearEquationSystem[GetIndex(diagonal, k)] * _linearEquationSystem[GetIndex(k, j)];
                }

                _linearEquationSystem[GetIndex(diagonal, j)] = diagonalSum;

                for (var i = j + 1; i < _n; ++i)
                {
                    var sum = _a[GetIndex(_pivot[i], j)];
                    for (var k = 0; k < j; ++k)
                    {
                        sum -= _linearEquationSystem[GetIndex(i, k)] * _linearEquationSystem[GetIndex(k, j)];
                    }

                    _linearEquationSystem[GetIndex(i, j)] = sum / _linearEquationSystem[GetIndex(j, j)];
                }
            }

            return true;
        }

        /// <summary>
        /// Needs a successful Decompose first; x must hold at least four elements and is
        /// overwritten. Forward substitution applies the permutation to b and the unit-diagonal L,
        /// then back substitution divides by U's diagonal.
        /// </summary>
        public void Solve(double[] b, ref double[] x)
        {
            for (var i = 0; i < _n; ++i)
            {
                var sum = b[_pivot[i]];
                for (var k = 0; k < i; ++k)
                {
                    sum -= _linearEquationSystem[GetIndex(i, k)] * x[k];
                }

                x[i] = sum;
            }

            for (var i = _n - 1; i >= 0; --i)
            {
                var sum = x[i];
                var diagonal = 1.0d / _linearEquationSystem[GetIndex(i, i)];
                for (var k = i + 1; k < _n; ++k)
                {
                    sum -= _linearEquationSystem[GetIndex(i, k)] * x[k];
                }

                x[i] = sum * diagonal;
            }
        }

        private int GetIndex(int i, int j)
        {
            return i * _n + j;
        }

        private static void SwapRow(IList<double> a, int row0, int row1, int n)
        {
            var row0Offset = row0 * n;
            var row1Offset = row1 * n;
            for (var i = 0; i < n; ++i)
            {
                var temp = a[row0Offset + i];
                a[row0Offset + i] = a[row1Offset + i];
                a[row1Offset + i] = temp;
            }
        }

        public void Dispose()
        {
            StoreInPool(PivotPool.Value, ref _pivot);
            StoreInPool(LinearEquationSystemPool.Value, ref _linearEquationSystem);
        }

        private static void StoreInPool<T>(ObjectPool<T[]> pool, ref T[] instance)
        {
            if (instance != null)
            {
                pool.Store(instance);
                instance = null;
            }
        }
    }
}
