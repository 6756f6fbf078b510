using System;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Mesh.Simplification
{
    /// <summary>
    /// Represents an edge of a triangle.
    /// </summary>
    public readonly struct Edge : IEquatable<Edge>
    {

        /// <summary>
        /// Start is never greater than End. The hash is Start * 397 XOR End and wraps on overflow,
        /// so Edge(1, 2) hashes to 397 ^ 2 = 399.
        /// </summary>
        public readonly int Start;
        public readonly int End;
        /// <summary>
        /// Endpoints are stored in ascending order, so Edge(3, 1) and Edge(1, 3) are equal and hash
        /// alike. Equal endpoints give Start == End.
        /// </summary>
        public Edge(int v0, int v1) {
            Start = v0 < v1 ? v0 : v1;
            End = v0 < v1 ? v1 : v0;
        }
    

        /// <summary>
        /// Returns a value indicating whether the edge contains the specified vertex.
        /// </summary>
        /// <param name="v">Index of the vertex.</param>
        public bool Contains(int v) => Start == v || End == v;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString() => $"Edge({Start},{End})";
        /// <summary>
        /// Returns a value that indicates whether the values of two <see cref="Edge"/> objects are equal.
        /// </summary>
        /// <param name="other">Edge to compare with.</param>
        public bool Equals(Edge other) => Start == other.Start && End == other.End;
        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        public override bool Equals(object obj) =>
            obj is not null && (obj is Edge edge && Equals(edge));
        /// <summary>
        /// Returns the hash code of the object.
        /// </summary>
        public override int GetHashCode() => Start * 397 ^ End;
        /// <summary>
        /// Returns a value that indicates whether the values of two <see cref="Edge"/> objects are equal.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        public static bool operator ==(Edge left, Edge right) => left.Equals(right);
        /// <summary>
        /// Returns a value that indicates whether the values of two <see cref="Edge"/> objects are unequal.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        public static bool operator !=(Edge left, Edge right) => !left.Equals(right);
    
    }

  
    
}
