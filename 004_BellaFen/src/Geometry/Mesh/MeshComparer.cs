/*
 * Removes overlapping geometry between laser scans taken from different scanner positions. Add
 * reorients each scan and stores it as a PseudoMesh. Compare then takes every pair and splits
 * space by the plane halfway between the two scanner origins, perpendicular to the line joining
 * them; in each mesh it drops the triangles that pass every overlap test in GetValidTriangles.
 * Meshes are rebuilt after each pair, so later pairs work on already-filtered meshes and the
 * result depends on list order.
 */
using BellaFen.Algebra;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BellaFen.Geometry.Mesh
{
    public class MeshComparer
    {
        public List<PseudoMesh> Meshes = new List<PseudoMesh>();

        public double CutoffAngle = Helper.ToRad(70);
        public double TripodAngle = Helper.ToRad(21);
        public double MaximumTriangleArea = double.PositiveInfinity;

        public void Add(LaserScanMesh mesh)
        {
            // LaserScanMesh winds its faces away from its scanner; the facing test in
            // GetValidTriangles expects the winding that FixTriangleIndicesToFaceCenterPoint gives.
            mesh.FixTriangleIndicesToFaceCenterPoint();
            Meshes.Add(mesh.GetPseudoMesh(CutoffAngle, MaximumTriangleArea, true));
        }

        private static bool IsIn (Vector3D pointPosition, Vector3D planePosition, Vector3D planeNormal, bool flip)
        {
            // Signed distance from the plane, positive on the side opposite planeNormal; since the
            // normal points from origin A to origin B, positive means A's side. Example: normal
            // (1, 0, 0), plane through the origin and point (0.05, 0, 0) give -0.05, which counts
            // as in for both values of flip because of the 0.1 tolerance.
            var t = -BellaFen.Algebra.Vector3D.Dot(planeNormal, pointPosition - planePosition);
            var bottom = BellaFen.Algebra.Vector3D.Dot(planeNormal, planeNormal);
            var distance = t / bottom;
            // Without flip, a point is in when it lies on A's side or less than 0.1 past the
            // plane; with flip, when it lies on B's side or less than 0.1 past it.
            if (!flip)
                return distance > -0.1;
            return distance < 0.1;
        }

        public void Compare() 
        {
            for(int i = 0; i < Meshes.Count; ++i)
            {
                for(int k = i + 1; k < Meshes.Count; ++k)
                {
                    var originA = Meshes[i].Origin;
                    var originB = Meshes[k].Origin;

                    var planeCenter = (originA + originB) / 2;
                    var planePointABNormal = (originB - originA).Normalized;

                    var verticesA = Meshes[i].GetVertices();
                    var verticesB = Meshes[k].GetVertices();

                    // Both calls read the meshes before either is replaced, so mesh B is tested
                    // against A's unfiltered triangles.
                    var validTrianglesA = GetValidTriangles(Meshes[i], Meshes[k], verticesA, verticesB, originB, planeCenter, planePointABNormal, false);
                    var validTrianglesB = GetValidTriangles(Meshes[k], Meshes[i], verticesB, verticesA, originA, planeCenter, planePointABNormal, true);

                    Meshes[i] = new PseudoMesh(verticesA.ToList(), validTrianglesA, Meshes[i].GetNormals().ToList(), Meshes[i].GetColors().ToList());
                    Meshes[k] = new PseudoMesh(verticesB.ToList(), validTrianglesB, Meshes[k].GetNormals().ToList(), Meshes[k].GetColors().ToList());
                    // The PseudoMesh constructor calls take no origin, so each origin is copied
                    // back for later pairs and for the ray tests.
                    Meshes[i].Origin = originA;
                    Meshes[k].Origin = originB;
                }
            }
        }

        /// <summary>
        /// Applies the filtering of one Compare pass to a single pair and replaces both arguments
        /// through ref.
        /// </summary>
        public void Compare(ref PseudoMesh mesh0, ref PseudoMesh mesh1)
        {
            var originA = mesh0.Origin;
            var originB = mesh1.Origin;

            var planeCenter = (originA + originB) / 2;
            var planePointABNormal = (originB - originA).Normalized;

            var verticesA = mesh0.GetVertices();
            var verticesB = mesh1.GetVertices();

            var validTrianglesA = GetValidTriangles(mesh0, mesh1, verticesA, verticesB, originB, planeCenter, planePointABNormal, false);
            var validTrianglesB = GetValidTriangles(mesh1, mesh0, verticesB, verticesA, originA, planeCenter, planePointABNormal, true);

            mesh0 = new PseudoMesh(verticesA.ToList(), validTrianglesA, mesh0.GetNormals().ToList(), mesh0.GetColors().ToList());
            mesh1 = new PseudoMesh(verticesB.ToList(), validTrianglesB, mesh1.GetNormals().ToList(), mesh1.GetColors().ToList());
            mesh0.Origin = originA;
            mesh1.Origin = originB;
        }

        public List<int> GetValidTriangles(PseudoMesh mesh, PseudoMesh otherMesh, System.Collections.Generic.IList<Vector3D> vertices, System.Collections.Generic.IList<Vector3D> otherVertices, Vector3D otherCenter, Vector3D planePoint, Vector3D planeNormal, bool flip)
        {
            var validTriangles = new List<int>();
            for (var i = 0; i <= mesh.Triangles.Count - 1; i += 3)
            {
                var v0 = vertices[mesh.Triangles[i]];
                var v1 = vertices[mesh.Triangles[i + 1]];
                var v2 = vertices[mesh.Triangles[i + 2]];
                // Direction from the other scanner's origin to the triangle's centroid.
                var closestDirection = (v0 + v1 + v2) / 3 - otherCenter;

                var distancePoint = v0;
                var distancePointIn = IsIn(distancePoint, planePoint, planeNormal, flip);
                // The product of two edges serves as the face normal, so its sign depends on the
                // winding set in Add.
                var normGlobal = (v1 - v0) * (v0 - v2);
                // In?
                var inV1 = IsIn(v1, planePoint, planeNormal, flip);
                var inV2 = IsIn(v2, planePoint, planeNormal, flip);
                // A triangle is kept if all three corners lie on this mesh's side, or if the angle
                // between the centroid direction and the normal is at least CutoffAngle. It is
                // also kept if that direction lies within TripodAngle of the -Z axis, or if the
                // other scan cannot see any one of its corners. Only triangles that fail every
                // test are dropped, and the costly ray tests run only when the cheaper tests have
                // not already kept the triangle.
                if (distancePointIn && inV1 && inV2 || 
                    !(closestDirection.AngleTo(normGlobal) < CutoffAngle) || 
                    !(closestDirection.AngleTo(new Vector3D(0,0,-1)) > TripodAngle) || 
                    !MoellerTrumbore.ScannerSeesPoint(otherMesh, otherVertices, v0) || 
                    !MoellerTrumbore.ScannerSeesPoint(otherMesh, otherVertices, v1) || 
                    !MoellerTrumbore.ScannerSeesPoint(otherMesh, otherVertices, v2))
                {
                    // Kept triangles are copied as index triples into a flat list, the same layout
                    // as mesh.Triangles.
                    validTriangles.Add(mesh.Triangles[i]);
                    validTriangles.Add(mesh.Triangles[i + 1]);
                    validTriangles.Add(mesh.Triangles[i + 2]);
                }
            }
            return validTriangles;
        }
    }
}
