using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using UnityEngine;

namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    /// Ray–triangle intersection used to test a scanner's line of sight.
    /// </summary>
    public class MoellerTrumbore
    {
        /// <summary>
        /// Returns the hit point, or Vector3D.Zero for a miss; because of that, a real hit exactly
        /// at the origin reads as a miss.
        /// </summary>
        private static Vector3D RayIntersectsTriangle(Vector3D rayOrigin, Vector3D rayVector, Vector3D vertex0, Vector3D vertex1, Vector3D vertex2)
        {
            // Find vectors for two edges sharing vertex0.
            var edge1 = vertex1 - vertex0;
            var edge2 = vertex2 - vertex0;

            // Begin calculating determinant - also used to calculate U parameter.
            var pvec = rayVector * edge2;

            // If determinant is near zero, ray lies in plane of triangle.
            var determinant = Vector3D.Dot(edge1, pvec);

            if (determinant > -1e-7 && determinant < 1e-7)
                return Vector3D.Zero; //Det is close to 0 --> no intercept

            // Calculate U parameter and test bounds.
            var inverseDeterminant = 1 / determinant;

            // Calculate distance from vertex0 to ray origin.
            var tvec = rayOrigin - vertex0;

            var u = inverseDeterminant * Vector3D.Dot(tvec, pvec);
            if (u < 0 || u > 1)
                return Vector3D.Zero; //The intercept is outside of the triangle

            // Prepare to test V parameter.
            var qvec = tvec * edge1;

            // Calculate V parameter and test bounds.
            var v = inverseDeterminant * Vector3D.Dot(rayVector, qvec);
            if (v < 0 || u + v > 1)
                return Vector3D.Zero; //The intercept is outside of the triangle

            // Calculate T, ray intersects triangle.
            var t = inverseDeterminant * Vector3D.Dot(edge2, qvec);

            // A hit must lie in front of the ray origin.
            if (t > 1e-7) // ray intersection
                return rayOrigin + rayVector * t;

            // No hit, no win
            return Vector3D.Zero;
        }

        /// <summary>
        /// The ray runs from the mesh origin towards checkPoint, and the loop stops at the first
        /// triangle hit that lies more than 0.1 nearer than checkPoint.
        /// </summary>
        public static bool ScannerSeesPoint(PseudoMesh mesh, System.Collections.Generic.IList<Vector3D> vertices, Vector3D checkPoint)
        {
            // if the intersection point is further than the point we want to check to, the line isn't occluded by the mesh
            var intersectionPoint = Vector3D.Zero;
            for (int i = 0; i <= mesh.Triangles.Count - 1; i += 3)
            {
                var v0 = vertices[mesh.Triangles[i]];
                var v1 = vertices[mesh.Triangles[i + 1]];
                var v2 = vertices[mesh.Triangles[i + 2]];
                intersectionPoint = RayIntersectsTriangle(mesh.Origin, checkPoint - mesh.Origin, v0, v1, v2);
                if (!intersectionPoint.Equals(Vector3D.Zero) && checkPoint.DistanceTo(mesh.Origin) > intersectionPoint.DistanceTo(mesh.Origin) + 0.1)
                    break;
            }
            if (intersectionPoint.Equals(Vector3D.Zero))
                return true;
            // The point counts as hidden only if it lies more than 0.1 beyond the hit point.
            if (checkPoint.DistanceTo(mesh.Origin) > intersectionPoint.DistanceTo(mesh.Origin) + 0.1)
                return false;
            return true;
        }
    }
}
