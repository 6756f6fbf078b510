/*
 * A plain mutable holder for three vertex indices, kept in the order given, with no checks.
 */
namespace BellaFen.Geometry.Triangles
{
    public struct Triangle
    {
        public int A;
        public int B;
        public int C;
        public Triangle(int a, int b, int c)
        {
            A = a;
            B = b;
            C = c;
        }
    }
}
