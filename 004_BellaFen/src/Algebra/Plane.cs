/*
 * Represents a plane by a point and a normal, and answers which side a point lies on, where its
 * perpendicular foot is, and where a segment crosses the plane. A static helper tests whether
 * points share a plane and hands back the normal it builds through a ref argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Triangles;

namespace BellaFen.Algebra
{
    public class Plane
    {
        public Vector3D Origin;
        public Vector3D Normal;

        public Plane(Vector3D origin, Vector3D normal)
        {
            this.Origin = origin;
            this.Normal = normal;
        }

        /// <summary>
        /// Checks if vertex is inner the plane.
        /// </summary>
        /// <returns>True if given vertex is inner, otherwise false.</returns>
        public bool IsInner(Vector3D v)
        {
            // Points on the plane or on the side opposite Normal count as inner.
            return Vector3D.Dot(v - Origin, Normal) <= 0;
        }

        public Vector3D ClosestPointOnPlane(Vector3D point)
        {
            Vector3D normalized = Normal.Normalized;
            double constTerm = -Vector3D.Dot(normalized, Origin);
            double num = Vector3D.Dot(normalized, point) + constTerm;
            // Subtracts the signed distance along the unit normal: origin (0,0,2), normal (0,0,5),
            // point (1,1,5) gives distance 3 and (1,1,2).
            return new Vector3D(point.X - normalized.X * num, point.Y - normalized.Y * num, point.Z - normalized.Z * num);
        }

        /// <summary>
        /// Checks if all given vertexes are on the same plane.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="deviation">Allow deviation in radians.</param>
        /// <param name="normal">Normal of the plane.</param>
        /// <returns>True if given vertices are on one plane.</returns>
        public static bool AreOnPlane(IList<Vector3D> points, double deviation, ref Vector3D normal)
        {
            // With no points the caller's normal is left untouched and only its length decides the
            // result. The same holds whenever no non-collinear triple is found.
            if (points.Count <= 0) {
                return normal.Magnitude > 0;
            }

            Vector3D centrePt = points[0];
            for (int index = 1; index < points.Count; ++index) {
                Vector3D vertex = points[index];
                if (vertex.DistanceTo(centrePt) <= 0.001) {
                    continue;
                }

                // Only the first point more than 0.001 from points[0] serves as the second
                // reference; every path after it returns or breaks.
                Vector3D to = vertex;
                Vector3D n1 = (centrePt - to).Normalized;
                if (points.Count <= index + 1) {
                    break;
                }

                for (int index2 = index + 1; index2 < points.Count; ++index2) {
                    Vector3D vertex2 = points[index2];
                    Vector3D n2 = (centrePt - vertex2).Normalized;
                    if (new Triangle3D(new Vertex(centrePt), new Vertex(to), new Vertex(vertex2)).Collinear()) {
                        continue;
                    }

                    // The normal comes from the first later point that Triangle3D does not report
                    // as collinear with the two references, combined through Vector3D's *
                    // operator.
                    normal = n1 * n2;
                    if (points.Count <= (index2 + 1)) {
                        return normal.Magnitude > 0;
                    }

                    for (int index3 = index2 + 1; index3 < points.Count; ++index3) {
                        Vector3D vertex3 = points[index3];
                        if (new Triangle3D(new Vertex(centrePt), new Vertex(to), new Vertex(vertex3)).Collinear()) {
                            continue;
                        }

                        Vector3D normalized = new Vector3D(centrePt.X - vertex3.X, centrePt.Y - vertex3.Y, centrePt.Z - vertex3.Z).Normalized;
                        Vector3D n3 = n1 * normalized;
                        // Each remaining non-collinear point yields its own n3. The first one
                        // whose product with the reference normal reaches deviation in magnitude
                        // fails the test.
                        if (!((normal * n3).Magnitude < deviation)) {
                            return false;
                        }
                    }

                    return normal.Magnitude > 0;
                }
                break;
            }

            return normal.Magnitude > 0;
        }

        /// <summary>
        /// Intersect line with plane.
        /// </summary>
        /// <returns>True if line intersect the plane.</returns>
        public bool Intersect(Line3D line, out Vector3D intersectedVertex)
        {
            intersectedVertex = Vector3D.Zero;

            Vector3D lineVec = line.EndVertex - line.StartVertex;
            double num1 = Vector3D.Dot(this.Normal, lineVec);
            // A magnitude below double.Epsilon means exactly zero, so only an exactly parallel
            // segment is rejected.
            if (Math.Abs(num1) < double.Epsilon) {
                return false;
            }

            double position = -Vector3D.Dot(this.Normal, line.StartVertex - this.Origin) / num1;
            // position is the segment parameter, and outside [0, 1] the crossing lies beyond an
            // endpoint. Example: (0,0,-1)→(0,0,1) against normal (0,0,1) through the origin gives
            // 0.5 and (0,0,0).
            if ((position < 0 | position > 1)) {
                return false;
            }

            intersectedVertex = line.StartVertex + position * lineVec;
            return true;
        }
    }
}
