/*
 * Tests of the BellaFen.Algebra vector, matrix and bounds types that check the results callers
 * rely on. Near compares vectors by distance within a tolerance. ToleranceComparer compares matrix
 * entries within 1e-9, so rounding in products and inverses does not fail an exact check.
 */
using System;
using BellaFen.Algebra;
using Xunit;

namespace BellaFen.Core.Tests
{
    public class AlgebraTests
    {
        /// <summary>
        /// Passes when the distance is below the tolerance, so tiny per-component rounding is
        /// accepted; the message prints both vectors.
        /// </summary>
        private static void Near(Vector3D expected, Vector3D actual, double tolerance = 1e-9)
        {
            Assert.True(expected.DistanceTo(actual) < tolerance, $"expected ({expected.X}, {expected.Y}, {expected.Z}), got ({actual.X}, {actual.Y}, {actual.Z})");
        }

        [Fact]
        public void VectorProductsAsCallersUseThem()
        {
            var x = new Vector3D(1, 0, 0);
            var y = new Vector3D(0, 1, 0);
            Assert.Equal(new Vector3D(0, 0, 1), x * y);
            Assert.Equal(new Vector3D(0, 0, -1), y ^ x);
            Assert.Equal(0, Vector3D.Dot(x, y));
            Assert.Equal(Math.PI / 2, x.AngleTo(y), 12);
            // The two-point constructor gives the second point minus the first: (4,5,1) − (1,1,1)
            // = (3,4,0).
            Assert.Equal(new Vector3D(3, 4, 0), new Vector3D(new Vector3D(1, 1, 1), new Vector3D(4, 5, 1)));
            var v = new Vector3D(0, 3, 4);
            v.Normalize();
            // (0,3,4) has length 5, so dividing by it gives (0, 0.6, 0.8).
            Assert.Equal(new Vector3D(0, 0.6, 0.8), v);
            // W = 0: a matrix product of the converted vector leaves out the translation.
            Assert.Equal(new Vector3D(0, 1, 0), (Vector3D)(new Matrix4D(Vector3D.Zero, new Vector3D(5, 5, 5)) * (Vector4D)y));
        }

        [Fact]
        public void EulerAnglesRoundTripAndMatchCircleNormal()
        {
            var rotation = new Vector3D(0.3, -0.7, 2.1);
            var matrix = new Matrix4D(rotation, new Vector3D(1, 2, 3));
            Near(rotation, matrix.Angles());
            // Rz · Ry · Rx: Circle3D stores a normal as (0, -asin(nz), atan2(ny, nx)).
            var normal = new Vector3D(1, 2, 2).Normalized;
            // This check uses the looser 1e-3 tolerance.
            Near(normal, new Circle3D(new Vector3D(), normal, 1).Normal, 1e-3);
            Near(normal, new Matrix4D(normal.NormalToRotation()).Transform(new Vector3D(1, 0, 0)));
        }

        [Fact]
        public void MatrixColumnOrderProductAndInverse()
        {
            var move = new Matrix4D(Vector3D.Zero, new Vector3D(10, 20, 30));
            // Index 12 holds the x translation and M23 the z translation, so translation sits in
            // the last column of a column-order array.
            Assert.Equal(10, move[12]);
            Assert.Equal(30, move.M23);
            var turn = new Matrix4D(new Vector3D(0, 0, Math.PI / 2));
            // turn * move applies move first: (1,0,0) → (11,20,30) → (-20,11,30).
            Near(new Vector3D(-20, 11, 30), (turn * move).Transform(new Vector3D(1, 0, 0)));
            var both = turn * move;
            Near(new Vector3D(1, 2, 3), both.Inverse.Transform(both.Transform(new Vector3D(1, 2, 3))));
            // The product with the inverse is compared against the default matrix, entry by entry,
            // using the tolerance comparer.
            Assert.Equal(new Matrix4D().OpenGlMatrix, (both * both.Inverse).OpenGlMatrix, new ToleranceComparer());
        }

        [Fact]
        public void BoundsMergeContainAndPlanes()
        {
            var bounds = new BoundsD(new Vector3D(0, 0, 0), new Vector3D(2, 2, 2));
            // The first box spans −1..1 on each axis and the second spans 2..4 on x, so the merged
            // box spans −1..4 on x.
            bounds.Encapsulate(new BoundsD(new Vector3D(3, 0, 0), new Vector3D(2, 2, 2)));
            Assert.Equal(new Vector3D(-1, -1, -1), bounds.Min);
            Assert.Equal(new Vector3D(4, 1, 1), bounds.Max);
            Assert.True(bounds.Contains(new Vector3D(4, 1, 1)));
            Assert.False(bounds.Contains(new Vector3D(4.1, 0, 0)));
            Assert.All(bounds.Planes(), plane => Assert.True(plane.IsInner(new Vector3D(0, 0, 0))));
            // A box centred at x=5 spans 4..6 and only touches the merged box at x=4, yet this
            // still counts as intersecting.
            Assert.True(bounds.Intersects(new BoundsD(new Vector3D(5, 0, 0), new Vector3D(2, 2, 2))));
        }

        private class ToleranceComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;

            /// <summary>
            /// A constant hash keeps values that compare equal within the tolerance from getting
            /// different hashes.
            /// </summary>
            public int GetHashCode(double value) => 0;
        }
    }
}
