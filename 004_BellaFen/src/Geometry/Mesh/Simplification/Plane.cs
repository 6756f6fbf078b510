/*
 * Builds a plane (a, b, c, d) from three points, using the normalized product of two edge vectors
 * as the normal and setting d = -dot(v0, normal).
 */
using BellaFen.Algebra;

namespace BellaFen.Geometry.Mesh.Simplification
{
    public static class Plane
    {
        public static Vector4D FromTriangle(Vector3D v0, Vector3D v1, Vector3D v2)
        {
            var normalPlane = ((v1 - v0) * (v2 - v0)).Normalized;
            return new Vector4D(normalPlane.X, normalPlane.Y, normalPlane.Z, -Vector3D.Dot(v0, normalPlane));
        }
    }
}
