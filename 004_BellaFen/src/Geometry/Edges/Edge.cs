/*
 * Edge is an undirected pair of indices stored with A ≤ B, with the constructor's order kept in
 * OriginalA and OriginalB. Equality and hashing use only A and B, so Edge(5,2) equals Edge(2,5)
 * and both hash alike.
 */
using System;

namespace BellaFen.Geometry.Edges
{
    public readonly struct Edge : IEquatable<Edge>
    {
        public readonly int A;
        public readonly int B;
        public readonly int OriginalA;
        public readonly int OriginalB;

        public Edge(int a, int b)
        {
            if (a <= b)
            {
                A = a;
                B = b;
            }
            else
            {
                A = b;
                B = a;
            }

            OriginalA = a;
            OriginalB = b;
        }

        /// <summary>
        /// An edge whose two ends are the same index counts as invalid.
        /// </summary>
        public bool IsValid => A != B;

        public override bool Equals(object obj)
        {
            if (obj is Edge edge)
            {
                return Equals(edge);
            }

            return false;
        }

        public bool Equals(Edge other)
        {
            return A == other.A && B == other.B;
        }

        public override int GetHashCode()
        {
            // For Edge(2,5) this gives 2*397 = 794, then 794 ^ 5 = 799.
            return A * 397 ^ B;
        }
    }
}
