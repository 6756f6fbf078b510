/*
 * Recognises meshes that are extrusions of a planar outline and appends an
 * ExtrudedSolidShapeDefinition for them to the caller's export list. DetectExtrudedSolid takes the
 * mesh's main direction and marks vertices as left or right ends of edges parallel to it
 * (IdentifyLeftAndRight with GetLeftPoint). IfPointsAreOnPlaneAddSomePoints then widens each set
 * to a whole plane, IdentifyLeftAndRightTriangles keeps the triangles lying on each side, and
 * GetPolygon walks their boundary into an ordered outline. DetectFlatExtrudedSolid handles a mesh
 * whose vertices all lie on one plane, using the plane normal as the direction and a thickness of
 * 0.001. Both project the outline into a 2D frame built around that direction, measured from its
 * first vertex.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Edges;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Triangles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    /// <summary>
    /// Every member is static and exchanges data only through parameters and ref lists; Green comes
    /// from the Detector base.
    /// </summary>
    internal class ExtrudedSolidDetector : Detector
    {
        /// <summary>
        /// Fills leftTriangles and rightTriangles from the mesh's triangles that touch the given
        /// vertex sets. A triangle touching a set only partly is collapsed rather than dropped, so
        /// GetPolygon's degenerate check later discards it; only triangles with all three corners
        /// in a set keep three distinct corners. One triangle can be added to both lists.
        /// </summary>
        static void IdentifyLeftAndRightTriangles(
            PseudoMesh sourceMesh,
            ICollection<int> leftIndices,
            ICollection<int> rightIndices,
            ref List<Triangle> leftTriangles,
            ref List<Triangle> rightTriangles)
        {
            // Triangles is a flat list holding three vertex indices per triangle, so i steps by
            // three.
            for (int i = 0; i < sourceMesh.Triangles.Count; i += 3)
            {
                var leftA = leftIndices.Contains(sourceMesh.Triangles[i]);
                var leftB = leftIndices.Contains(sourceMesh.Triangles[i + 1]);
                var leftC = leftIndices.Contains(sourceMesh.Triangles[i + 2]);

                var rightA = rightIndices.Contains(sourceMesh.Triangles[i]);
                var rightB = rightIndices.Contains(sourceMesh.Triangles[i + 1]);
                var rightC = rightIndices.Contains(sourceMesh.Triangles[i + 2]);

                if ((leftA || leftB || leftC))
                {
                    Triangle triangle = new Triangle(-1, -1, -1);
                    var index = -1;
                    if (leftA)
                    {
                        index = sourceMesh.Triangles[i];
                        triangle.A = index;
                    }
                    if (leftB)
                    {
                        index = sourceMesh.Triangles[i + 1];
                        triangle.B = index;
                    }
                    if (leftC)
                    {
                        index = sourceMesh.Triangles[i + 2];
                        triangle.C = index;
                    }

                    // Corners outside the set take the last matching index found in A, B, C order.
                    // Example: corners (5, 7, 9) with left = {5, 9} give A=5, C=9, then B=9, so
                    // (5, 9, 9).
                    if (triangle.A == -1)
                    {
                        triangle.A = index;
                    }
                    if (triangle.B == -1)
                    {
                        triangle.B = index;
                    }
                    if (triangle.C == -1)
                    {
                        triangle.C = index;
                    }

                    leftTriangles.Add(triangle);
                }

                if ((rightA || rightB || rightC))
                {
                    Triangle triangle = new Triangle(-1, -1, -1);
                    var index = -1;
                    if (rightA)
                    {
                        index = sourceMesh.Triangles[i];
                        triangle.A = index;
                    }
                    if (rightB)
                    {
                        index = sourceMesh.Triangles[i + 1];
                        triangle.B = index;
                    }
                    if (rightC)
                    {
                        index = sourceMesh.Triangles[i + 2];
                        triangle.C = index;
                    }

                    if (triangle.A == -1)
                    {
                        triangle.A = index;
                    }
                    if (triangle.B == -1)
                    {
                        triangle.B = index;
                    }
                    if (triangle.C == -1)
                    {
                        triangle.C = index;
                    }

                    rightTriangles.Add(triangle);
                }
            }
        }

        /// <summary>
        /// Returns the outer boundary of a triangle set as an ordered loop of vertex indices, or an
        /// empty list when none can be traced. Boundary edges are those used by exactly one
        /// triangle; they are linked into a point-to-next-point map and followed from one start
        /// point until the walk returns to a visited vertex.
        /// </summary>
        static List<int> GetPolygon(IEnumerable<Triangle> triangles)
        {
            var edgeCount = new Dictionary<Edge, int>();
            foreach (var triangle in triangles)
            {
                // Triangles with repeated corners, such as the collapsed ones from
                // IdentifyLeftAndRightTriangles, contribute no edges.
                if (triangle.A == triangle.B ||
                    triangle.A == triangle.C ||
                    triangle.B == triangle.C)
                {
                    continue;
                }

                Edge ab = new Edge(triangle.A, triangle.B);
                Edge ac = new Edge(triangle.A, triangle.C);
                Edge bc = new Edge(triangle.B, triangle.C);

                var aV = edgeCount.ContainsKey(ab) ? edgeCount[ab] + 1 : 1;
                edgeCount[ab] = aV;

                var bV = edgeCount.ContainsKey(ac) ? edgeCount[ac] + 1 : 1;
                edgeCount[ac] = bV;

                var cV = edgeCount.ContainsKey(bc) ? edgeCount[bc] + 1 : 1;
                edgeCount[bc] = cV;
            }

            var edgePointConnections = new Dictionary<int, int>();
            foreach (var edge in edgeCount)
            {
                // An edge counted more than once is shared between triangles and lies inside the
                // surface, not on its boundary.
                if (edge.Value != 1)
                {
                    continue;
                }

                var A = edge.Key.A;
                var B = edge.Key.B;

                // Each point gets at most one outgoing link, stored from whichever endpoint is
                // still free; when both endpoints already have one, the edge is not recorded.
                if (!edgePointConnections.ContainsKey(A))
                {
                    edgePointConnections.Add(A, B);
                }
                else if (!edgePointConnections.ContainsKey(B))
                {
                    edgePointConnections.Add(B, A);
                }
            }

            List<int> polygon = new List<int>();
            // The walk starts at the first key the dictionary enumerates.
            foreach (var eI in edgePointConnections)
            {
                var init = eI.Key;
                polygon.Add(init);
                break;
            }

            if (polygon.Count <= 0)
            {
                return polygon;
            }

            var working = true;
            do
            {
                var last = polygon[polygon.Count - 1];
                // A point without an outgoing link means the chain is open, and the empty result
                // makes both callers return false.
                if (!edgePointConnections.ContainsKey(last))
                {
                    return new List<int>();
                }

                var next = edgePointConnections[last];

                // The loop always ends, because each pass either adds a new vertex or stops.
                // Example: links 0→1, 1→2, 2→3, 3→0 give [0, 1, 2, 3], and reaching 0 again stops
                // the walk.
                if (!polygon.Contains(next))
                {
                    polygon.Add(next);
                }
                else
                {
                    working = false;
                }
            }
            while (working);

            return polygon;
        }

        /// <summary>
        /// Collects into the two ref lists the vertices at the ends of every triangle edge that
        /// runs parallel or antiparallel to mainDirection. Each vertex appears once per list. Each
        /// list is then completed with further mesh vertices on the plane of its points.
        /// </summary>
        public static void IdentifyLeftAndRight(
            PseudoMesh sourceMesh,
            Vector3D mainDirection,
            ref List<int> leftIndices,
            ref List<int> rightIndices)
        {
            for (int i = 0; i < sourceMesh.Triangles.Count; i += 3)
            {
                var A = sourceMesh.Triangles[i + 0];
                var B = sourceMesh.Triangles[i + 1];
                var C = sourceMesh.Triangles[i + 2];
                var left = -1;
                var right = -1;

                GetLeftPoint(A, B, sourceMesh, mainDirection, ref left, ref right);
                // Contains on a List keeps duplicates out, at the cost of a linear scan for every
                // check.
                if (left > -1 && !leftIndices.Contains(left))
                {
                    leftIndices.Add(left);
                }

                if (right > -1 && !rightIndices.Contains(right))
                {
                    rightIndices.Add(right);
                }

                left = -1;
                right = -1;
                GetLeftPoint(A, C, sourceMesh, mainDirection, ref left, ref right);
                if (left > -1 && !leftIndices.Contains(left))
                {
                    leftIndices.Add(left);
                }

                if (right > -1 && !rightIndices.Contains(right))
                {
                    rightIndices.Add(right);
                }

                left = -1;
                right = -1;
                GetLeftPoint(B, C, sourceMesh, mainDirection, ref left, ref right);
                if (left > -1 && !leftIndices.Contains(left))
                {
                    leftIndices.Add(left);
                }

                if (right > -1 && !rightIndices.Contains(right))
                {
                    rightIndices.Add(right);
                }
            }

            // An end plane may have vertices not reached by any parallel edge; the plane step adds
            // them.
            var allPoints = sourceMesh.GetVertices();
            IfPointsAreOnPlaneAddSomePoints(ref leftIndices, allPoints);
            IfPointsAreOnPlaneAddSomePoints(ref rightIndices, allPoints);
        }

        /// <summary>
        /// Checks whether the listed points lie on one plane and, if so, appends the index of every
        /// other mesh vertex on that plane. pA is the first point, pB the first point at a
        /// different position, nA the direction from pB to pA and nB the plane normal from a third
        /// non-collinear point. If any further non-collinear point gives a normal that is not
        /// parallel, the method returns without changes.
        /// </summary>
        static void IfPointsAreOnPlaneAddSomePoints(ref List<int> pointsToCheck, IList<Vector3D> allPoints)
        {
            var pA = new Vector3D();
            var pB = new Vector3D();
            var nA = new Vector3D();
            var nB = new Vector3D();
            if (pointsToCheck.Count > 0)
            {
                pA = allPoints[pointsToCheck[0]];

                if (pointsToCheck.Count > 1)
                {
                    // Every path after pB is assigned leaves this loop, so only the first point
                    // differing from pA becomes pB.
                    for (int i = 1; i < pointsToCheck.Count; i++)
                    {
                        var point = allPoints[pointsToCheck[i]];
                        if (point.Equals(pA)) { continue; }
                        pB = point;

                        nA = (pA - pB).Normalized;

                        if (pointsToCheck.Count <= (i + 1)) { break; }

                        for (int j = i + 1; j < pointsToCheck.Count; j++)
                        {
                            var pC = allPoints[pointsToCheck[j]];
                            var nC = (pA - pC).Normalized;

                            var tri = new Triangle3D(
                                new Vertex(pA),
                                new Vertex(pB),
                                new Vertex(pC));

                            // A third point on the line through pA and pB defines no plane, so the
                            // next candidate is tried.
                            if (tri.Collinear())
                            {
                                continue;
                            }

                            // nB is the cross product of the two directions out of pA, the normal
                            // of the plane through pA, pB and pC.
                            nB = nA * nC;

                            // With no points after pC, three points already fix the plane.
                            if (pointsToCheck.Count <= (j + 1)) { goto PlaneFound; }

                            for (int k = j + 1; k < pointsToCheck.Count; k++)
                            {
                                var pD = allPoints[pointsToCheck[k]];

                                var triB = new Triangle3D(
                                   new Vertex(pA),
                                   new Vertex(pB),
                                   new Vertex(pD));

                                if (triB.Collinear())
                                {
                                    continue;
                                }

                                var nD = (pA - pD).Normalized;

                                var nC2 = nA * nD;

                                // Two normals of the same plane are parallel, so their cross
                                // product is near zero; a non-zero result means pD is off the
                                // plane.
                                var nCProduct = nB * nC2;

                                if (!nCProduct.AlmostEqualsZero())
                                {
                                    return;
                                }
                            }

                            goto PlaneFound;
                        }

                        // Reached when every remaining point is collinear with pA and pB. Control
                        // then falls through to PlaneFound, as it also does for lists of fewer
                        // than three points, with nA and nB possibly still at their initial
                        // values.
                        break;
                    }
                }
            }

            // Runs the same normal test over every mesh vertex not yet listed, using pA, pB and nB
            // from above. Indices appended here are skipped by Contains in later passes.
            PlaneFound:
            for (int i = 0; i < allPoints.Count; i++)
            {
                if (pointsToCheck.Contains(i)) { continue; }
                var pC = allPoints[i];

                var tri = new Triangle3D(
                    new Vertex(pA),
                    new Vertex(pB),
                    new Vertex(pC));

                if (tri.Collinear())
                {
                    continue;
                }

                var nC = (pA - pC);
                var nC2 = nA * nC;
                var product = nB * nC2;

                if (product.AlmostEqualsZero())
                {
                    pointsToCheck.Add(i);
                }
            }
        }

        /// <summary>
        /// Classifies one edge against mainDirection. vAB points from v2 to v1.
        /// </summary>
        static void GetLeftPoint(
            int iv1,
            int iv2,
            PseudoMesh sourceMesh,
            Vector3D mainDirection,
            ref int left, ref int right)
        {
            var vertices = sourceMesh.GetVertices();
            var v1 = vertices[iv1];
            var v2 = vertices[iv2];

            var vAB = v1 - v2;
            // The second threshold below, 3.1315926…, is π minus 0.01, so both tests use the same
            // 0.01 rad tolerance. Edges at any other angle leave left and right as the caller set
            // them, at -1.
            var angle = vAB.Normalized.AngleTo(mainDirection.Normalized);

            // angle = 0 -> vAB und mainDirection sind gleich, d.h. 'v2' ist 'links'
            if (angle < 0.01)
            {
                left = iv2;
                right = iv1;
                return;
            }

            // angle = 180°(3.1415926) -> vAB und mainDirection sind entgegengesetzt, d.h. 'v1' ist 'links'
            if (angle > 3.1315926535897932384626433832795)
            {
                left = iv1;
                right = iv2;
            }
        }

        /// <summary>
        /// Handles a mesh lying within 0.001 of one plane. The whole mesh boundary becomes the
        /// outline, the plane normal plays the role of the extrusion direction, and the exported
        /// depth is 0.001.
        /// </summary>
        public static bool DetectFlatExtrudedSolid(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            Vector3D normal = new Vector3D();
            var pts = mesh.GetVertices();
            // AreOnPlane also writes the plane's normal into normal, which the frame below depends
            // on.
            if (!Plane.AreOnPlane(pts, 0.001, ref normal))
            {
                return false;
            }

            var triangles = new List<Triangle>();
            // Integer division skips any trailing indices that do not form a whole triangle.
            for (int i = 0; i < mesh.Triangles.Count / 3; i++)
            {
                triangles.Add(new Triangle(
                    mesh.Triangles[i * 3],
                    mesh.Triangles[i * 3 + 1],
                    mesh.Triangles[i * 3 + 2]));
            }
            var polygon = GetPolygon(triangles);

            if (polygon.Count <= 0)
            {
                return false;
            }

            // All outline points are measured relative to this first outline vertex, which is also
            // exported as the placement point.
            var pivot = pts[polygon[0]];

            var mm = new Matrix4D();
            var angle = normal.Normalized.AngleTo(new Vector3D(0, 0, 1));
            double yRot;
            double zRot = Math.PI;
            // Near ±Z, normal × Z would be close to zero length, so fixed frames are used. Their
            // first column is ±Z and the angles are set by hand, e.g. normal (0,0,1) gives yRot =
            // -90° and zRot = π.
            if (angle < 0.01)
            {
                mm.SetColumn(0, new Vector3D(0, 0, 1));
                mm.SetColumn(1, new Vector3D(0, 1, 0));
                mm.SetColumn(2, new Vector3D(-1, 0, 0));
                mm.SetColumn(3, new Vector4D(0, 0, 0, 1));
                yRot = -Helper.ToRad(90.0);
            }
            else if (angle > 3.1315926535897932384626433832795)
            {
                mm.SetColumn(0, new Vector3D(0, 0, -1));
                mm.SetColumn(1, new Vector3D(0, 1, 0));
                mm.SetColumn(2, new Vector3D(1, 0, 0));
                mm.SetColumn(3, new Vector4D(0, 0, 0, 1));
                yRot = Helper.ToRad(90.0);
            }
            else
            {
                // Frame columns: the normal, then normal × Z, then normal × that column, each
                // normalised. This gives three perpendicular axes with the last two lying in the
                // plane.
                mm.SetColumn(0, normal.Normalized);
                mm.SetColumn(1, (normal.Normalized * new Vector3D(0, 0, 1)).Normalized);
                mm.SetColumn(2, (normal.Normalized * (Vector3D)mm.GetColumn(1)).Normalized);
                mm.SetColumn(3, new Vector4D(0, 0, 0, 1));
                // yRot is -asin of the normal's Z part rounded to 4 decimals, e.g. normal
                // (0,0.6,0.8) gives -0.9273. zRot is the normal's heading in the XY plane.
                yRot = Math.Round(-Math.Asin(normal.Normalized.Z), 4);
                zRot = Math.Atan2(normal.Y, normal.X);
            }

            var inverted = mm.Inverse;

            var points = new List<Vector2D>();
            foreach (var I in polygon)
            {
                var dir = pts[I] - pivot;
                // The inverse maps world offsets into frame coordinates. Y and Z are the in-plane
                // axes and are negated to form the 2D point.
                var trans = inverted.Transform(dir);
                points.Add(new Vector2D(-trans.Y, -trans.Z));
            }

            List<Vector2D> pointsProcessed = new List<Vector2D>();
            // The first and last points are always kept. A middle point is dropped if it lies
            // within 0.001 of the last kept point, or if the outline doubles back there.
            for (int i = 0; i < polygon.Count; i++)
            {
                if (i > 0 && i < polygon.Count - 1)
                {
                    if ((points[i] - pointsProcessed[pointsProcessed.Count - 1]).Magnitude > 0.001)
                    {
                        // The two vectors point from the last kept point and from the next point
                        // into point i. Example: kept (0,0), point (1,0), next (0.5,0) gives an
                        // angle of 0, so the point is dropped; next (2,0) gives π, so it is kept.
                        if ((points[i] - pointsProcessed[pointsProcessed.Count - 1]).AngleTo(points[i] - points[i + 1]) > Helper.ToRad(1.0))
                        {
                            pointsProcessed.Add(new Vector2D(points[i].X, points[i].Y));
                        }
                    }
                }
                else
                {
                    pointsProcessed.Add(new Vector2D(points[i].X, points[i].Y));
                }
            }

            var angles = new Vector3D(
                0,
                yRot,
                zRot);

            // The colour entry is added before the count check, so export can gain it even when
            // false is returned.
            if (makeGreen)
            {
                export.Add(new ColorShapeDefinition(1, Green));
            }

            // The test counts the outline before simplification; outlines of three or fewer
            // vertices are rejected.
            if (points.Count <= 3)
            {
                return false;
            }

            // The third argument is the extrusion length slot, where DetectExtrudedSolid passes
            // mainDirection.Magnitude.
            export.Add(new ExtrudedSolidShapeDefinition(
                1, 1, 0.001, pointsProcessed, angles, pivot));

            return true;
        }

        /// <summary>
        /// Builds an extrusion from the mesh's main direction: the outline is traced on the left
        /// end only. Returns false only when no closed outline is found.
        /// </summary>
        public static bool DetectExtrudedSolid(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            var mainDirection = mesh.MainDirection();

            List<int> leftIndices = new List<int>();
            List<int> rightIndices = new List<int>();

            IdentifyLeftAndRight(mesh, mainDirection, ref leftIndices, ref rightIndices);

            List<Triangle> leftTriangles = new List<Triangle>();
            List<Triangle> rightTriangles = new List<Triangle>();
            IdentifyLeftAndRightTriangles(mesh, leftIndices, rightIndices, ref leftTriangles, ref rightTriangles);

            var polygon = GetPolygon(leftTriangles);
            var points = new List<Vector2D>();

            var pts = mesh.GetVertices();
            if (polygon.Count > 0)
            {
                var pivot = pts[polygon[0]];

                var mm = new Matrix4D();
                var angle = mainDirection.Normalized.AngleTo(new Vector3D(0, 0, 1));
                // Same frame construction as in DetectFlatExtrudedSolid, with mainDirection in
                // place of the normal.
                if (angle < 0.01)
                {
                    mm.SetColumn(0, new Vector3D(0, 0, 1));
                    mm.SetColumn(1, new Vector3D(0, 1, 0));
                    mm.SetColumn(2, new Vector3D(-1, 0, 0));
                    mm.SetColumn(3, new Vector4D(0, 0, 0, 1));
                }
                else if (angle > 3.1315926535897932384626433832795)
                {
                    mm.SetColumn(0, new Vector3D(0, 0, -1));
                    mm.SetColumn(1, new Vector3D(0, 1, 0));
                    mm.SetColumn(2, new Vector3D(1, 0, 0));
                    mm.SetColumn(3, new Vector4D(0, 0, 0, 1));
                }
                else
                {
                    mm.SetColumn(0, mainDirection.Normalized);
                    mm.SetColumn(1, (mainDirection.Normalized * new Vector3D(0, 0, 1)).Normalized);
                    mm.SetColumn(2, (mainDirection.Normalized * (Vector3D)mm.GetColumn(1)).Normalized);
                    mm.SetColumn(3, new Vector4D(0, 0, 0, 1));
                }

                var inverted = mm.Inverse;

                foreach (var I in polygon)
                {
                    var dir = pts[I] - pivot;
                    var trans = inverted.Transform(dir);
                    points.Add(new Vector2D(-trans.Y, -trans.Z));
                }

                // Unlike the flat case, these angles have no special handling near ±Z. Y is -asin
                // of the direction's Z part rounded to 4 decimals; Z comes from Helper.SaveAtan2.
                var angles = new Vector3D(
                    0,
                    Math.Round(-Math.Asin(mainDirection.Normalized.Z), 4),
                    Helper.SaveAtan2(mainDirection.Y, mainDirection.X));

                if (makeGreen)
                {
                    export.Add(new ColorShapeDefinition(1, Green));
                }

                // The length of mainDirection, not just its direction, sets the exported depth.
                export.Add(new ExtrudedSolidShapeDefinition(
                    1, 1, mainDirection.Magnitude, points, angles, pivot));

                // No minimum vertex count applies here, unlike the flat case.
                return true;
            }

            return false;
        }
    }
}
