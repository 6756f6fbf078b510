/*
 * Recognizes torus shapes and pipe bends in a triangle mesh and appends shape definitions
 * describing them to a caller-supplied export list. The public detectors each use a different cue:
 * how many triangles share each vertex, vertex distances from the centroid together with a fitted
 * plane, groups of triangles with equal face normals, or circles fitted to flat cap faces. Where
 * two caps are found, the torus sweep is the angle between the cap normals and the ring radius
 * follows from the chord between the cap centres; three axes are packed into a Matrix4D whose
 * angles orient the torus. Each detector returns true only after appending its shapes, optionally
 * preceded by a colour entry when makeGreen is set. The 90° cap-based paths share
 * CreateTorus90FromCaps and ProjectPointOnLine, and the PVC path relies on GetCirclesFromMesh
 * producing six circles for Create2CylindersFrom4Caps to pair.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    /// <summary>
    /// All members are static. The colours Green and Red used below are not declared in this class,
    /// so they resolve through the Detector base.
    /// </summary>
    internal class TorusDetector : Detector
    {
        /// <summary>
        /// Least-squares plane fit: sums the second moments of the points about their centroid and
        /// returns the unit normal of the best-fitting plane. For points all lying in z = 0, xz, yz
        /// and zz are 0, so det_x and det_y are 0; the last branch then runs with a = b = 0 and the
        /// result is (0, 0, 1).
        /// </summary>
        private static Vector3D PlaneFromPoints(IList<Vector3D> points)
        {
            Vector3D centroid = Helper.GetCoG(points);
            double xx = 0, xy = 0, xz = 0, yy = 0, yz = 0, zz = 0;

            foreach (Vector3D p in points)
            {
                Vector3D r = p - centroid;
                xx += r.X * r.X;
                xy += r.X * r.Y;
                xz += r.X * r.Z;
                yy += r.Y * r.Y;
                yz += r.Y * r.Z;
                zz += r.Z * r.Z;
            }

            // Each det is the 2x2 minor of the scatter matrix with one axis left out. The largest
            // one marks the axis the normal leans towards most, so fixing that component to 1
            // divides by the largest available determinant.
            double det_x = yy * zz - yz * yz; //determinante
            double det_y = xx * zz - xz * xz;
            double det_z = xx * yy - xy * xy;
            double det_max = Math.Max(Math.Max(det_x, det_y), det_z);

            Vector3D dir;
            // These tests find which minor equalled det_max. If two minors lie within 0.0001 of
            // it, the earlier branch wins.
            if (Math.Abs(det_max - det_x) < 0.0001)
            {
                // With the x component fixed at 1, a and b solve [yy yz; yz zz]·(a, b) = −(xy, xz)
                // by Cramer's rule. The other two branches do the same with y or z fixed.
                double a = (xz * yz - xy * zz) / det_x;
                double b = (xy * yz - xz * yy) / det_x;
                dir = new Vector3D(1, a, b);
            }
            else if (Math.Abs(det_max - det_y) < 0.0001)
            {
                double a = (yz * xz - xy * zz) / det_y;
                double b = (xy * xz - yz * xx) / det_y;
                dir = new Vector3D(a, 1, b);
            }
            else
            {
                double a = (yz * xy - xz * yy) / det_z;
                double b = (xz * xy - yz * xx) / det_z;
                dir = new Vector3D(a, b, 1);
            }

            // Only the final vector is normalized, so its sign comes from the fixed component
            // being +1.
            return dir.Normalized;
        }

        /// <summary>
        /// For non-growing or shrinking torii
        /// </summary>
        public static bool DetectTorus(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            // Treats the mesh as a bend whose two end caps are fans around a centre vertex. The
            // two vertices used by the most triangles are taken as cap centres, their neighbours
            // give each cap's plane, and the angle and chord between the centres give the sweep
            // and ring radius. Meshes of 50 vertices or fewer are rejected up front.
            IList<Vector3D> vertices = mesh.GetVertices(false);
            if (vertices.Count <= 50)
            {
                return false;
            }
            Dictionary<int, int> tripleCount = new Dictionary<int, int>();

            // A vertex index starts at 0 when first seen, so the stored value is one less than the
            // number of triangles using it; the ranking below is unaffected. Example: a vertex in
            // 8 triangles stores 7.
            for (int i = 0; i <= (mesh.Triangles.Count - 1); i++)
            {
                if (tripleCount.ContainsKey(mesh.Triangles[i]))
                {
                    tripleCount[mesh.Triangles[i]] += 1;
                }
                else
                {
                    tripleCount[mesh.Triangles[i]] = 0;
                }
            }
            //now the tripleCount contains the number of triangles associated with a vertex

            List<KeyValuePair<int, int>> sortedList = new List<KeyValuePair<int, int>>();
            foreach (int key in tripleCount.Keys)
            {
                sortedList.Add(new KeyValuePair<int, int>(key, tripleCount[key]));
            }
            // The sort is descending by count, so sortedList[0] and [1] are the two most used
            // vertices.
            sortedList.Sort(delegate (KeyValuePair<int, int> p1, KeyValuePair<int, int> p2)
            {
                return p2.Value.CompareTo(p1.Value);
            });

            // Requires a tie for the top count that is strictly above the third. Example: counts
            // 15, 15, 5 pass, while 15, 15, 15 or 15, 14, 5 are rejected.
            if (sortedList[0].Value == sortedList[1].Value && sortedList[1].Value > sortedList[2].Value) //if not, then reject
            {
                //now get the points associated with the triangles -> all triangles which have the corner and find their connections
                List<int> allConnectionsId1 = new List<int>();
                KeyValuePair<int, int> maxId = sortedList[0];
                int id1 = maxId.Key;
                // Gathers every distinct vertex that shares a triangle with id1, in the order
                // first met. If id1 is a cap centre, these are the rim points of its fan.
                for (int i = 0; i <= (mesh.Triangles.Count / 3 - 1); i++)
                {
                    int index0 = mesh.Triangles[i * 3];
                    int index1 = mesh.Triangles[i * 3 + 1];
                    int index2 = mesh.Triangles[i * 3 + 2];
                    if (index0 == id1 || index1 == id1 || index2 == id1)
                    {
                        if (!allConnectionsId1.Contains(index0) && index0 != id1)
                        {
                            allConnectionsId1.Add(index0);
                        }
                        if (!allConnectionsId1.Contains(index1) && index1 != id1)
                        {
                            allConnectionsId1.Add(index1);
                        }

                        if (!allConnectionsId1.Contains(index2) && index2 != id1)
                        {
                            allConnectionsId1.Add(index2);
                        }
                    }
                }
                List<Vector3D> pointsIdMax = new List<Vector3D>();
                foreach (int pointIndex in allConnectionsId1)
                {
                    pointsIdMax.Add(vertices[pointIndex]);
                }

                //same again for the Id2
                List<int> allConnectionsId2 = new List<int>();
                // Runs the same neighbour search for the second cap centre, id2.
                KeyValuePair<int, int> id2MaxID = sortedList[1];
                int id2 = id2MaxID.Key;
                for (int i = 0; i <= (mesh.Triangles.Count / 3 - 1); i++)
                {
                    int index0 = mesh.Triangles[i * 3];
                    int index1 = mesh.Triangles[i * 3 + 1];
                    int index2 = mesh.Triangles[i * 3 + 2];
                    if (index0 == id2 || index1 == id2 || index2 == id2)
                    {
                        if (!allConnectionsId2.Contains(index0) && index0 != id2)
                        {
                            allConnectionsId2.Add(index0);
                        }
                        if (!allConnectionsId2.Contains(index1) && index1 != id2)
                        {
                            allConnectionsId2.Add(index1);
                        }

                        if (!allConnectionsId2.Contains(index2) && index2 != id2)
                        {
                            allConnectionsId2.Add(index2);
                        }
                    }
                }

                Vector3D vert1 = vertices[id1];
                Vector3D vert2 = vertices[id2];
                List<Vector3D> pointsId2Max = new List<Vector3D>();

                foreach (int pointIndex in allConnectionsId2)
                {
                    pointsId2Max.Add(vertices[pointIndex]);
                }

                //find the shortest connection per vertex, cuz these should be convex
                double maxRadius = 2 * pointsIdMax[0].DistanceTo(vert1);
                // maxRadius above is twice the distance from the centre to its first neighbour,
                // which is a tube diameter; CreateTorus90FromCaps fills the same slot with 2 *
                // radius. The * operator used here is the cross product. Crossing the directions
                // from two rim points to the centre gives the normal of the first cap's plane, and
                // normalized2 does the same for the second cap.
                Vector3D dir11 = (vert1 - pointsIdMax[0]).Normalized;
                Vector3D dir12 = (vert1 - pointsIdMax[1]).Normalized;
                Vector3D normalized1 = dir11 * dir12.Normalized;
                Vector3D dir21 = (vert2 - pointsId2Max[0]).Normalized;
                Vector3D dir22 = (vert2 - pointsId2Max[1]).Normalized;
                Vector3D normalized2 = dir21 * dir22.Normalized;
                // The angle between the two cap normals is the sweep of the bend. Example: an
                // elbow whose ends are perpendicular gives 90°.
                double angleBetween1and2 = normalized1.AngleTo(normalized2);
                //check that normal direction is in the own object
                Vector3D normNormal1 = -normalized1.Normalized;

                //test how many points in inside or outside cylinder
                int count1 = 0;
                int count2 = 0;
                // Counts vertices on each side of the plane through the first rim point with
                // normal normNormal1. A vertex at exactly 90° counts for neither side.
                foreach (Vector3D vert in vertices)
                {
                    double val = normNormal1.AngleTo(vert - pointsIdMax[0]);
                    if (val < Helper.ToRad(90))
                    {
                        count1++;
                    }
                    if (val > Helper.ToRad(90))
                    {
                        count2++;
                    }
                }

                // Flips normNormal1 toward the side holding more vertices; a tie keeps it. The
                // sweep angle was measured before this point, so only the frame changes. The flip
                // reverses normal on the next line but leaves trueUp unchanged, because (−n) ×
                // (−a) = n × a.
                if (count2 > count1)
                {
                    normNormal1 = -normNormal1;
                }

                // Crossing the two cap normals gives an axis perpendicular to both, which is the
                // normal of the plane the bend lies in. trueUp then completes the frame.
                Vector3D normal = normNormal1 * normalized2.Normalized;
                Vector3D trueUp = (normal.Normalized * normNormal1);
                // The first three groups of four hold normNormal1, trueUp and normal. mm.Angles()
                // turns the matrix into the angles passed to TorusShapeDefinition.
                Matrix4D mm = new Matrix4D()
                {
                    [0] = normNormal1.X,
                    [1] = normNormal1.Y,
                    [2] = normNormal1.Z,
                    [3] = 0,
                    [4] = trueUp.X,
                    [5] = trueUp.Y,
                    [6] = trueUp.Z,
                    [7] = 0,
                    [8] = normal.X,
                    [9] = normal.Y,
                    [10] = normal.Z,
                    [11] = 0,
                    [12] = 0,
                    [13] = 0,
                    [14] = 0,
                    [15] = 1
                };
                // This is the chord formula: two points on a circle of radius R, seen under angle
                // θ from its centre, lie 2R·sin(θ/2) apart. Example: centres 0.2828 apart with a
                // 90° sweep give 0.2828 / (2·0.7071) = 0.2. A sweep of 0 divides by zero and
                // yields infinity or NaN, and both fail the test below.
                double outerRadius = System.Math.Abs(vert2.DistanceTo(vert1)) / (2 * System.Math.Sin(angleBetween1and2 / 2));
                Vector3D euler = mm.Angles();
                // Accepts only tube diameters below 0.5 and ring radii below 0.75. The ring radius
                // must also be at least half the diameter, that is, at least the tube radius.
                if (maxRadius < 0.5 && outerRadius < 0.75)
                {
                    if (outerRadius >= 0.5 * maxRadius)
                    {
                        if (makeGreen)
                        {
                            // The colour entry is added first, so it sits directly before the
                            // torus in export.
                            export.Add(new ColorShapeDefinition(1, Green));
                        }
                        // The torus is anchored at vert1, the first cap centre. After the leading
                        // 1, the arguments are the sweep, the diameter and the ring radius in that
                        // order.
                        export.Add(new TorusShapeDefinition(1, angleBetween1and2, maxRadius, outerRadius, new Vector3D(euler[0], euler[1], euler[2]), vert1));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for a closed ring, using three cues: an even spread of vertex use counts, radii
        /// taken from the nearest and farthest vertex to the centroid, and a fitted plane whose
        /// normal runs through the empty hole. Meshes of 50 vertices or fewer are rejected.
        /// </summary>
        public static bool DetectFullTorus(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            IList<Vector3D> vertices = mesh.GetVertices(false);
            if (vertices.Count <= 50)
            {
                return false;
            }
            Dictionary<int, int> tripleCount = new Dictionary<int, int>();

            // Builds the same one-less-than-use count as in DetectTorus.
            for (int i = 0; i <= (mesh.Triangles.Count - 1); i++)
            {
                if (tripleCount.ContainsKey(mesh.Triangles[i]))
                {
                    tripleCount[mesh.Triangles[i]] += 1;
                }
                else
                {
                    tripleCount[mesh.Triangles[i]] = 0;
                }
            }
            //now the tripleCount contains the number of triangles associated with a vertex

            List<KeyValuePair<int, int>> sortedList = new List<KeyValuePair<int, int>>();
            foreach (int key in tripleCount.Keys)
            {
                sortedList.Add(new KeyValuePair<int, int>(key, tripleCount[key]));
            }
            sortedList.Sort(delegate (KeyValuePair<int, int> p1, KeyValuePair<int, int> p2)
            {
                return p2.Value.CompareTo(p1.Value);
            });
            int max = sortedList[0].Value;
            int min = sortedList[sortedList.Count - 1].Value;

            // An evenly tessellated ring has similar counts everywhere. Example: max 5 and min 3
            // pass because 5 < 6, while max 6 and min 3 fail.
            if (max < 2 * min)
            {
                Vector3D cog = Helper.GetCoG(vertices);

                //find anomalies
                double maxDis = double.MinValue;
                double minDis = double.MaxValue;
                List<int> angList = new List<int>();
                // After this loop, maxDis and minDis hold the farthest and nearest vertex
                // distances from the centre.
                foreach (Vector3D point in vertices)
                {
                    double l = point.DistanceTo(cog);
                    int roundedDis = (int)Math.Round(l * 100); //in cm
                    if (!angList.Contains(roundedDis))
                    {
                        angList.Add(roundedDis);
                    }
                    if (l > maxDis)
                    {
                        maxDis = l;
                    }
                    if (l < minDis)
                    {
                        minDis = l;
                    }
                }

                // For a ring of radius R and tube radius r centred at cog, the farthest vertex
                // lies R + r away and the nearest R − r. Their mean is therefore R and their
                // difference 2r, the tube diameter. Example: R = 0.3 and r = 0.05 give 0.35 and
                // 0.25, so outerR = 0.3 and innerR = 0.1.
                double outerR = (maxDis + minDis) / 2;
                double innerR = maxDis - minDis;

                // normal is perpendicular to the plane the ring lies in.
                Vector3D normal = PlaneFromPoints(vertices);

                bool normalOutsideObject = false;

                double minAngle = double.MaxValue;
                // Finds the smallest angle between normal and any direction from cog to a vertex.
                // Vertices on the far side of the plane give angles near 180° and do not lower it.
                foreach (Vector3D point in vertices)
                {
                    double ang = normal.AngleTo(point - cog);
                    if (ang < minAngle)
                    {
                        minAngle = ang;
                    }
                }
                // More than 10° means no vertex lies near the normal's direction from the centre,
                // as expected when the axis passes through the hole. Otherwise nothing is
                // exported.
                if (minAngle > Helper.ToRad(10))
                {
                    normalOutsideObject = true;
                }

                if (normalOutsideObject)
                {
                    //1. big x: [-Ny, Nx, 0]
                    Vector3D bigX = new Vector3D(-normal.Y, normal.X, 0);
                    //2. trueUp: bigx normalisiert * normal normalisier
                    Vector3D trueUp = (bigX.Normalized * normal.Normalized);
                    //3. Rotation Matrix
                    Matrix4D mm = new Matrix4D()
                    {
                        [0] = trueUp.X,
                        [1] = trueUp.Y,
                        [2] = trueUp.Z,
                        [3] = 0,

                        [4] = bigX.X,
                        [5] = bigX.Y,
                        [6] = bigX.Z,
                        [7] = 0,

                        [8] = normal.X,
                        [9] = normal.Y,
                        [10] = normal.Z,
                        [11] = 0,

                        [12] = 0,
                        [13] = 0,
                        [14] = 0,
                        [15] = 1
                    };
                    // bigX = (−Ny, Nx, 0) is perpendicular to normal, because their dot product is
                    // −NxNy + NyNx = 0. trueUp is the third axis, and the matrix holds trueUp,
                    // bigX and normal in that order. This test accepts a tube diameter under five
                    // ring radii.
                    if (innerR < 5 * outerR)
                    {
                        if (makeGreen)
                        {
                            // This path uses Red, whereas the other detectors use Green.
                            export.Add(new ColorShapeDefinition(1, Red));
                        }
                        // The anchor below is cog moved outerR along −bigX, which is a point on
                        // the ring's centre circle rather than the centre itself. With bigX at
                        // unit length, the shift is exactly outerR.
                        bigX.Normalize();
                        Vector3D euler = mm.Angles();
                        // The sweep is a full 2π.
                        export.Add(new TorusShapeDefinition(1, 2 * System.Math.PI, innerR, outerR, new Vector3D(euler[0], euler[1], euler[2]), cog
                            - new Vector3D(outerR * bigX.X, outerR * bigX.Y, outerR * bigX.Z)));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Groups triangles by their unit normal rounded to three decimals and takes the two
        /// largest groups as the flat caps of a bend. The centroids of their points play the part
        /// of vert1 and vert2 in DetectTorus, and the same sweep, radius and frame are derived, but
        /// without the side test that flips the normal. Meshes of 50 vertices or fewer are
        /// rejected.
        /// </summary>
        public static bool DetectSpecialTorus(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen, bool pointCountCheck)
        {
            //DISCLAIMER: when pointCountCheck is false, then this method is used to detect a torus if the output of DetectTorus fails
            //which is the case when both indices have the same connection sharenss

            //this func only works for objects that have a specific number of vertices and triangles
            Dictionary<Vector3D, int> normalAngles = new Dictionary<Vector3D, int>();
            Dictionary<Vector3D, List<Vector3D>> idxSurfaceDic = new Dictionary<Vector3D, List<Vector3D>>();
            IList<Vector3D> vertices = mesh.GetVertices(false);
            if (vertices.Count <= 50)
            {
                return false;
            }

            for (int i = 0; i < mesh.Triangles.Count / 3; i++)
            {
                Vector3D p1 = vertices[mesh.Triangles[i * 3]];
                Vector3D p2 = vertices[mesh.Triangles[i * 3 + 1]];
                Vector3D p3 = vertices[mesh.Triangles[i * 3 + 2]];

                //calc normal
                Vector3D norm = ((p2 - p1) * (p3 - p1));
                norm = norm.Normalized;
                // Rounding to three decimals lets triangles of one flat face share a key even when
                // their normals differ in the last digits. Example: 0.70710678 and 0.70711 both
                // become 0.707.
                norm = new Vector3D(Math.Round(norm.X, 3), Math.Round(norm.Y, 3), Math.Round(norm.Z, 3));

                if (normalAngles.ContainsKey(norm))
                {
                    normalAngles[norm] = normalAngles[norm] + 1;
                }
                else
                {
                    // Both dictionaries receive the same keys in the same order and none are
                    // removed. This is what lets an index j found in normalAngles be reused with
                    // idxSurfaceDic below.
                    normalAngles.Add(norm, 1);
                    idxSurfaceDic.Add(norm, new List<Vector3D>());
                }

                // Each group keeps each distinct vertex position once, however many of its
                // triangles share it.
                if (!idxSurfaceDic[norm].Contains(p1))
                {
                    idxSurfaceDic[norm].Add(p1);
                }

                if (!idxSurfaceDic[norm].Contains(p2))
                {
                    idxSurfaceDic[norm].Add(p2);
                }

                if (!idxSurfaceDic[norm].Contains(p3))
                {
                    idxSurfaceDic[norm].Add(p3);
                }
            }

            int outerRIndex = -1;
            int innerRIndex = -1;
            int high = 0;
            int secondHigh = 0;
            // Scans the dictionary in enumeration order. outerRIndex holds the largest group and
            // innerRIndex the second largest.
            for (int j = 0; j < normalAngles.Count; j++)
            {
                // A tie moves the earlier holder down. Example: counts 4, 7, 7 end with
                // outerRIndex = 2 and innerRIndex = 1, because the second 7 also passes >= high.
                if (normalAngles.Values.ElementAt(j) >= high)
                {
                    secondHigh = high;
                    high = normalAngles.Values.ElementAt(j);
                    innerRIndex = outerRIndex;
                    outerRIndex = j;
                }
                else if (normalAngles.Values.ElementAt(j) >= secondHigh)
                {
                    secondHigh = normalAngles.Values.ElementAt(j);
                    innerRIndex = j;
                }
            }

            if (outerRIndex == -1)
            {
                return false;
            }

            // A single normal group leaves innerRIndex at −1 and is rejected.
            if (innerRIndex == -1)
            {
                return false;
            }

            List<Vector3D> point1 = idxSurfaceDic.Values.ElementAt(outerRIndex);
            List<Vector3D> point2 = idxSurfaceDic.Values.ElementAt(innerRIndex);
            // The code below reads the first two points of each group, and this check guarantees
            // they exist when it is enabled.
            if (pointCountCheck == true)
            {
                if (point1.Count < 2)
                {
                    return false;
                }
                if (point2.Count < 2)
                {
                    return false;
                }
            }
            // The group centroids stand in for the cap centres.
            Vector3D ptCloud1 = Helper.GetCoG(point1);
            Vector3D ptCloud2 = Helper.GetCoG(point2);

            //find the shortest connection per vertex, cuz these should be convex
            double maxRadius = 2 * point1[0].DistanceTo(ptCloud1);
            // maxRadius above is again twice the distance from the first cap point to its
            // centroid, which is a tube diameter.
            Vector3D dir11 = (ptCloud1 - point1[0]).Normalized;
            Vector3D dir12 = (ptCloud1 - point1[1]).Normalized;
            Vector3D normalized1 = dir11 * dir12.Normalized;
            Vector3D dir21 = (ptCloud2 - point2[0]).Normalized;
            Vector3D dir22 = (ptCloud2 - point2[1]).Normalized;
            Vector3D normalized2 = dir21 * dir22.Normalized;
            double angleBetween1and2 = normalized1.AngleTo(normalized2);

            //check that normal direction is in the own object
            Vector3D normNormal1 = -normalized1.Normalized;
            // normNormal1 is never flipped here, so the frame's orientation depends on the order
            // of the first two points in point1.
            Vector3D normal = normNormal1 * normalized2.Normalized;
            Vector3D trueUp = normal.Normalized * normNormal1;
            Matrix4D mm = new Matrix4D()
            {
                [0] = normNormal1.X,
                [1] = normNormal1.Y,
                [2] = normNormal1.Z,
                [3] = 0,
                [4] = trueUp.X,
                [5] = trueUp.Y,
                [6] = trueUp.Z,
                [7] = 0,
                [8] = normal.X,
                [9] = normal.Y,
                [10] = normal.Z,
                [11] = 0,
                [12] = 0,
                [13] = 0,
                [14] = 0,
                [15] = 1
            };
            // Uses the same chord formula as DetectTorus, with the two centroids as the ends of
            // the chord.
            double outerRadius = System.Math.Abs(ptCloud2.DistanceTo(ptCloud1)) / (2 * System.Math.Sin(angleBetween1and2 / 2));
            Vector3D euler = mm.Angles();
            // Applies the same limits as DetectTorus; the torus is anchored at the first cap's
            // centroid.
            if (maxRadius < 0.5 && outerRadius < 0.75)
            {
                if (outerRadius >= 0.5 * maxRadius)
                {
                    if (makeGreen)
                    {
                        export.Add(new ColorShapeDefinition(1, Green));
                    }
                    export.Add(new TorusShapeDefinition(1, angleBetween1and2, maxRadius, outerRadius, new Vector3D(euler[0], euler[1], euler[2]), ptCloud1));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles a bend with straight pipe ends. The four smaller of six fitted circles are
        /// paired into two cylinders whose axes meet at crossPoint. The two largest circles are
        /// moved towards crossPoint and joined to their originals by two more cylinders, and a 90°
        /// torus then joins the moved circles.
        /// </summary>
        public static bool DetectPvcTorus90FromCaps(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            //Find Caps
            List<Circle3D> circles = GetCirclesFromMesh(mesh); //this just checks polys and groups. Doesn't guarantee circles
            // Exactly six circles are required. GetCirclesFromMesh yields at most six: one per
            // normal group plus a second one for each of the two largest groups.
            if (circles.Count != 6)
            {
                return false;
            }
            // The sort is by ascending radius, so indices 4 and 5 are the two largest circles.
            var orderedCircles = circles.Where(c => c != null).OrderBy(d => d.Radius).ToList();

            //sort out 2 outliers
            List<Circle3D> orderedCirclesWithoutOutlier = new List<Circle3D>();
            // Working on a copy keeps orderedCircles intact. RemoveRange here and the Remove calls
            // in Create2CylindersFrom4Caps change only the copy, while orderedCircles[4] and [5]
            // are read later.
            orderedCirclesWithoutOutlier.AddRange(orderedCircles);
            orderedCirclesWithoutOutlier.RemoveRange(4, 2);

            //Create 2 Cylinders
            var cyls = Create2CylindersFrom4Caps(orderedCirclesWithoutOutlier, out Vector3D crossPoint);
            if (cyls == null)
            {
                return false;
            }
            // The export list is changed here. Entries added by this method are removed again
            // if a later check fails.
            int startCount = export.Count;
            export.AddRange(cyls);
            //Find start and end circles extended by diameter
            Circle3D circle1 = orderedCircles[4];
            Circle3D circle2 = orderedCircles[5];
            // Each large circle moves towards crossPoint by circle1's distance minus circle1's
            // radius; circle2 uses the same length. Example: circle1 lies 0.5 from crossPoint with
            // radius 0.05, so it moves 0.45 and ends 0.05 away. If circle2 was also 0.5 away, it
            // ends 0.05 away too, which CreateTorus90FromCaps turns into a ring radius of 0.05.
            double additionalLength = crossPoint.DistanceTo(circle1.Translation) - circle1.Radius;

            Circle3D extendedCircle1 = new Circle3D(circle1.Radius, circle1.Rotation, circle1.Translation + ((crossPoint - circle1.Translation).Normalized * additionalLength));
            Circle3D extendedCircle2 = new Circle3D(circle2.Radius, circle2.Rotation, circle2.Translation + ((crossPoint - circle2.Translation).Normalized * additionalLength));

            //create cylinders from circles
            var cyl1 = CylinderDetector.CreateCylinderFromCaps(circle1, extendedCircle1, true);
            var cyl2 = CylinderDetector.CreateCylinderFromCaps(circle2, extendedCircle2, true);
            // A missing cylinder undoes every entry this method added.
            if (cyl1 == null)
            {
                export.RemoveRange(startCount, export.Count - startCount);
                return false;
            }
            if (cyl2 == null)
            {
                export.RemoveRange(startCount, export.Count - startCount);
                return false;
            }
            export.Add(cyl1);
            export.Add(cyl2);

            // A null torus is not added. The count check below then sees four entries instead of 2
            // from cyls, plus cyl1, cyl2 and the torus.
            var torus = CreateTorus90FromCaps(extendedCircle1, extendedCircle2, crossPoint);
            if (torus != null)
            {
                export.Add(torus);
            }

            // Success requires exactly five entries added by this method. Anything the caller
            // had in the list beforehand is not counted.
            if (export.Count - startCount != 5)
            {
                export.RemoveRange(startCount, export.Count - startCount);
                return false;
            }

            if (makeGreen)
            {
                // The colour is inserted before the entries added here, so it precedes every
                // added shape and follows the caller's earlier entries.
                export.Insert(startCount, new ColorShapeDefinition(1, Green));
            }

            return true;
        }

        /// <summary>
        /// Pairs the four caps into two cylinders. The first circle is matched with the first later
        /// circle whose normal is parallel or antiparallel within 0.02 rad, and the two circles
        /// left over form the second cylinder without a parallel check. Returns null when no match
        /// exists or either cylinder cannot be built, and crossPoint then keeps its default.
        /// </summary>
        private static List<ShapeDefinition> Create2CylindersFrom4Caps(List<Circle3D> circles, out Vector3D crossPoint)
        {
            crossPoint = new Vector3D();
            //take first circle, check for second circle parallel to first
            Circle3D circle1 = circles[0];
            Circle3D circle2 = null;
            for (int i = 1; i < circles.Count; i++)
            {
                double angle = circle1.Normal.AngleTo(circles[i].Normal);
                if (Math.Abs(angle) < 0.02 || Math.Abs(Math.PI - angle) < 0.02)
                {
                    circle2 = circles[i];
                    break;
                }
            }

            if (circle2 != null)
            {
                //create cylinders
                ShapeDefinition cyl1 = CylinderDetector.CreateCylinderFromCaps(circle1, circle2, false);
                Circle3D cylinder1Cap = circle1;
                //take remaining 2 circles
                circles.Remove(circle1);
                circles.Remove(circle2);

                circle1 = circles[0];
                circle2 = circles[1];
                Circle3D cylinder2Cap = circle2;
                ShapeDefinition cyl2 = CylinderDetector.CreateCylinderFromCaps(circle1, circle2, false);

                if (cyl1 != null && cyl2 != null)
                {
                    //CalculateCrossPoint
                    crossPoint = ProjectPointOnLine(cylinder1Cap.Translation, cylinder1Cap.Normal, cylinder2Cap.Translation);

                    List<ShapeDefinition> defs = new List<ShapeDefinition>();
                    defs.Add(cyl1);
                    defs.Add(cyl2);

                    return defs;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a torus between two circles whose centres, seen from crossPoint, lie at 90°
        /// within 0.03 rad. The sweep is that measured angle, the tube diameter comes from circle1,
        /// and the torus is anchored at circle1's centre. Returns null when either the angle test
        /// or the ring radius test fails.
        /// </summary>
        private static TorusShapeDefinition CreateTorus90FromCaps(Circle3D circle1, Circle3D circle2, Vector3D crossPoint)
        {
            //generate torus from 2 circles and their crosspoint
            Vector3D pos1 = circle1.Translation;
            Vector3D pos2 = circle2.Translation;
            double diameter = 2 * circle1.Radius;

            Vector3D cyl2RelativeToCyl1 = pos1 - crossPoint;
            Vector3D normal = cyl2RelativeToCyl1.Normalized;

            cyl2RelativeToCyl1 = pos2 - crossPoint;
            Vector3D normal2 = cyl2RelativeToCyl1.Normalized;

            double angle = normal.AngleTo(normal2);

            // The tolerance of 0.03 rad is about 1.7°.
            if (Math.Abs(Math.Abs(angle) - Helper.ToRad(90)) > 0.03)
            {
                return null;
            }

            Vector3D normNormal1 = -normal.Normalized;
            // Builds the same frame as in DetectTorus: normal3 is perpendicular to both centre
            // directions, and trueUp completes the axes.
            Vector3D normal3 = normNormal1 * normal2.Normalized;
            Vector3D trueUp = normal3.Normalized * normNormal1;

            Matrix4D mm = new Matrix4D()
            {
                [0] = normNormal1.X,
                [1] = normNormal1.Y,
                [2] = normNormal1.Z,
                [3] = 0,
                [4] = trueUp.X,
                [5] = trueUp.Y,
                [6] = trueUp.Z,
                [7] = 0,
                [8] = normal3.X,
                [9] = normal3.Y,
                [10] = normal3.Z,
                [11] = 0,
                [12] = 0,
                [13] = 0,
                [14] = 0,
                [15] = 1
            };

            // At 90° the chord formula reduces to distance / √2. Example: centres both 0.3 from
            // crossPoint lie 0.4243 apart, giving 0.3.
            double outerRadius = Math.Abs(pos2.DistanceTo(pos1)) / (2 * Math.Sin(angle / 2));
            Vector3D euler = mm.Angles();

            // The ring radius must reach 0.49 of the diameter, just under the tube radius, so a
            // ring radius equal to the tube radius passes with a small margin.
            if (outerRadius >= 0.49 * diameter)
            {
                return new TorusShapeDefinition(1, angle, diameter, outerRadius, new Vector3D(euler[0], euler[1], euler[2]), pos1);
            }

            return null;
        }

        /// <summary>
        /// Fits circles to the flat faces of the mesh. Triangles are grouped by a key of their
        /// surface normal, groups of six or more triangles are kept, and the groups are fitted
        /// smallest first, but only when exactly four remain. Otherwise the list comes back empty.
        /// </summary>
        private static List<Circle3D> GetCirclesFromMesh(PseudoMesh mesh)
        {
            var circles = new List<Circle3D>();
            IList<Vector3D> vertices = mesh.GetVertices(false);

            Dictionary<int, Vector3D> surfaceNormalDictionary = new Dictionary<int, Vector3D>();
            for (int i = 0; i < mesh.Triangles.Count; i += 3)
            {
                Vector3D p0 = vertices[mesh.Triangles[i]];
                Vector3D p1 = vertices[mesh.Triangles[i + 1]];
                Vector3D p2 = vertices[mesh.Triangles[i + 2]];
                // Keys run 0, 1, 2, … in triangle order, so a key times 3 indexes that triangle's
                // first corner in mesh.Triangles, as used below.
                surfaceNormalDictionary.Add(surfaceNormalDictionary.Count, CylinderDetector.CalculateSurfaceNormal(p0, p1, p2));
            }
            var descomposedCircles = surfaceNormalDictionary
                .GroupBy(n => CylinderDetector.GetVectorKey(n.Value))
                .Where(g => g.Count() > 5)
                .OrderBy(g => g.Count())
                .ToList();

            if (descomposedCircles.Count == 4)
            {
                //CrossCheck: compare distance between caps -> farthest will be caps

                for (int i = 0; i < descomposedCircles.Count; i++) //get all points of normal group
                {
                    Dictionary<string, Vector3D> uniquePoints = new Dictionary<string, Vector3D>();

                    // Collects the group's distinct corner positions, keyed by the vector key so
                    // that a repeated position counts once.
                    descomposedCircles[i].ToList().ForEach(g =>
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            var key = CylinderDetector.GetVectorKey(vertices[mesh.Triangles[g.Key * 3 + j]]);
                            if (!uniquePoints.ContainsKey(key))
                            {
                                uniquePoints.Add(key, vertices[mesh.Triangles[g.Key * 3 + j]]);
                            }
                        }
                    });

                    // For the two largest groups (i = 2 and 3), once a circle exists, the group is
                    // split by how far each triangle's first corner lies from the group's centre.
                    // The nearer half and the farther half are fitted separately, giving an inner
                    // and an outer ring, so four groups yield up to 1 + 1 + 2 + 2 = 6 circles.
                    if (i > 1 && circles.Count > 0)
                    {
                        //get 2nd smallest
                        Vector3D center = Helper.GetCoG(uniquePoints.Values.ToList());
                        var farthestPoints = descomposedCircles[i].OrderBy(g =>
                            {
                                return center.DistanceTo(vertices[mesh.Triangles[g.Key * 3]]);
                            }
                        ).ToList();

                        // Removes the upper half by count. For an odd count, the middle element is
                        // dropped from both halves, as it belongs to one ring only.
                        farthestPoints.RemoveRange(farthestPoints.Count / 2, farthestPoints.Count - farthestPoints.Count / 2);
                        uniquePoints = new Dictionary<string, Vector3D>();

                        farthestPoints.ToList().ForEach(g =>
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                var key = CylinderDetector.GetVectorKey(vertices[mesh.Triangles[g.Key * 3 + j]]);
                                if (!uniquePoints.ContainsKey(key))
                                {
                                    uniquePoints.Add(key, vertices[mesh.Triangles[g.Key * 3 + j]]);
                                }
                            }
                        });

                        var circle2 = Circle3D.FromPoints(uniquePoints.Values.ToList(), 0.01, true);
                        if (circle2 != null)
                        {
                            circles.Add(circle2);
                        }

                        // The descending order keeps the farther half. Its points fall through to
                        // the fit after this block, which adds the outer ring after the inner one.
                        farthestPoints = descomposedCircles[i].OrderByDescending(g =>
                        {
                            return center.DistanceTo(vertices[mesh.Triangles[g.Key * 3]]);
                        }
                        ).ToList();

                        farthestPoints.RemoveRange(farthestPoints.Count / 2, farthestPoints.Count - farthestPoints.Count / 2);
                        uniquePoints = new Dictionary<string, Vector3D>();

                        farthestPoints.ToList().ForEach(g =>
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                var key = CylinderDetector.GetVectorKey(vertices[mesh.Triangles[g.Key * 3 + j]]);
                                if (!uniquePoints.ContainsKey(key))
                                {
                                    uniquePoints.Add(key, vertices[mesh.Triangles[g.Key * 3 + j]]);
                                }
                            }
                        });
                    }
                    // For the two smaller groups, or when no circle exists yet, the whole group is
                    // fitted here.
                    var circle = Circle3D.FromPoints(uniquePoints.Values.ToList(), 0.01, true);
                    if (circle != null)
                    {
                        circles.Add(circle);
                    }
                }
            }

            return circles;
        }

        /// <summary>
        /// Returns the foot of the perpendicular from point onto the line, and the direction must
        /// be unit length for this to hold. Example: linePoint (0,0,0), direction (1,0,0) and point
        /// (2,3,0) give ld = 2 and the result (2,0,0); with direction (2,0,0) the result would be
        /// (8,0,0).
        /// </summary>
        private static Vector3D ProjectPointOnLine(Vector3D linePoint, Vector3D lineDirectionNormalised, Vector3D point)
        {
            //works for 3D
            double ld = Vector3D.Dot(point - linePoint, lineDirectionNormalised);
            return linePoint + (lineDirectionNormalised * ld);
        }

        /// <summary>
        /// Handles a bend whose mesh yields exactly two circles from
        /// CylinderDetector.GetCirclesFromMesh, with their normals at 90° within 0.03 rad.
        /// crossPoint is circle2's centre projected onto circle1's axis. CreateTorus90FromCaps then
        /// rechecks the right angle between the centre directions and the ring radius before
        /// anything is exported.
        /// </summary>
        public static bool DetectTorus90FromCaps(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            //find 2 overlapping torus surfaces
            //refit 2 dedicated torus surfaces and calculate crosspoint
            List<Circle3D> circles = CylinderDetector.GetCirclesFromMesh(mesh);
            if (circles.Count != 2)
            {
                return false;
            }
            Circle3D circle1 = circles[0];
            Circle3D circle2 = circles[1];

            double ang = circle1.Normal.AngleTo(circle2.Normal);

            if (Math.Abs(Math.Abs(ang) - Helper.ToRad(90)) > 0.03)
            {
                return false;
            }

            Vector3D crossPoint = ProjectPointOnLine(circle1.Translation, circle1.Normal, circle2.Translation);

            TorusShapeDefinition torus = CreateTorus90FromCaps(circle1, circle2, crossPoint);
            if (torus == null)
            {
                return false;
            }
            if (makeGreen)
            {
                export.Add(new ColorShapeDefinition(1, Green));
            }
            export.Add(torus);

            return true;
        }
    }
}
