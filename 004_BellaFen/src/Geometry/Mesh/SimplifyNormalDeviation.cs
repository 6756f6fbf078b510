/*
 * Reduces a LaserScanMesh by merging vertices in flat, inner areas into a neighbour. Simplify
 * computes a per-vertex normal deviation once and then keeps asking CanSimplifyFurther for a
 * random candidate. For each candidate, BestTrianglesExist scores every neighbour as a merge
 * target on copied triangles, then rewrites the real triangles toward the winner, and the caller
 * updates adjacency and validity flags. The validity arrays carry the removals until mesh.Clean
 * applies them after the loop. The remaining static helpers answer adjacency questions: neighbour
 * vertices, how many triangles share an edge, and whether an edge or vertex lies inside the
 * surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Triangles;



namespace BellaFen.Geometry.Mesh
{
    public class SimplifyNormalDeviation
    {





        /// <summary>
        /// Merges randomly picked flat, inner vertices into a neighbour until the valid count
        /// reaches the goal, 5000 loop checks pass with no change in that count, or a batch of
        /// random picks finds nothing. The flat test is normal deviation times simplificationGrade
        /// not above the mean, and the neighbour chosen is the one whose new triangles score lowest
        /// while the edge angle sum stays within 0.010.
        /// </summary>
        public static void Simplify(ref LaserScanMesh mesh, int simplificationPercent, double simplificationGrade = 2) {
            // For example, 1000 vertices at 30 percent gives a goal of 300.
            int goalVertexCount = (int)(mesh.Vertices.Count * ( simplificationPercent / 100d));
            // Indexed by the original vertex and triangle indices; entries only ever change from
            // true to false, and the actual removal waits for mesh.Clean.
            bool[] isVertexValid = new bool[mesh.Vertices.Count];
            // Set to false once a vertex fails the flatness, inner or edge-angle test, so later
            // random picks skip it for the rest of the run.
            bool[] isVertexAbleToSimplify = new bool[mesh.Vertices.Count];
            bool[] isTriangleValid = new bool[mesh.Triangles.Count];
            int validVertexCount = mesh.Vertices.Count;
            // Reused buffers that BestTrianglesExist and GetNeighborVertexIndices refill on every
            // iteration instead of allocating new lists.
            List<TriangleData> bestCandidateTriangles = new List<TriangleData>();
            List<int> neighborVertexIndices = new List<int>();


            int nextPossibleVertexIndex = 0;
            int counterSteadyIterations = 0;
            // Starts at 0, so the first CanSimplifyFurther call sees a change and resets the
            // steady counter.
            int lastValidVertexCount = 0;
            Random rand = new Random();


            for (int i = 0; i < mesh.Vertices.Count; i ++) {
                isVertexValid[i] = true;
                isVertexAbleToSimplify[i] = true;

            }

            for (int i = 0; i < mesh.Triangles.Count; i++) {
                isTriangleValid[i] = true;
            }

            try {
                List<double> normalDeviation;
                double meanNormalDeviation;
                // The deviations and their mean are computed once from the starting mesh and are
                // not updated as merges change it.
                normalDeviation = CalculateNormalDeviation(mesh.Vertices, out meanNormalDeviation);
                // CanSimplifyFurther both decides whether to continue and writes the chosen vertex
                // into nextPossibleVertexIndex.
                for (
                    
                        ;
                    CanSimplifyFurther(ref rand, ref nextPossibleVertexIndex, isVertexValid, mesh, normalDeviation, meanNormalDeviation, validVertexCount, goalVertexCount, isVertexAbleToSimplify, simplificationGrade, ref counterSteadyIterations, ref lastValidVertexCount);
                    ) {
                    var currentVertex = mesh.Vertices[nextPossibleVertexIndex];
                    currentVertex.GetNeighborVertexIndices(neighborVertexIndices, mesh);
                    // On success, the mesh triangles around the current vertex already point at
                    // bestVertexIndexToCombine, and bestCandidateTriangles holds those same
                    // objects.
                    if (BestTrianglesExist(mesh, currentVertex.NeighborTriangleIndices, currentVertex, neighborVertexIndices, out int bestVertexIndexToCombine, bestCandidateTriangles, isVertexAbleToSimplify)) {
                        foreach (var candidate in bestCandidateTriangles) {
                            // Rewritten triangles that stay valid are registered with the merge
                            // target and with each neighbour they contain, and those neighbours
                            // are flagged as touched by a simplification.
                            if (candidate.IsValid) {
                                mesh.Vertices[bestVertexIndexToCombine].AddNeighborTriangle(candidate);
                                for (int j = 0; j < neighborVertexIndices.Count; j++) {
                                    var x = mesh.Vertices[neighborVertexIndices[j]];
                                    if (candidate.Contains(x.Index)) {
                                        x.AddNeighborTriangle(candidate);
                                        x.AnyNeighborTriangleSimplified = true;
                                    }
                                    mesh.Vertices[bestVertexIndexToCombine].AddNeighborTriangle(candidate);
                                }
                            }
                            else {
                                // A triangle that reports itself invalid after the swap is marked
                                // for removal and dropped from each neighbour's triangle list.
                                isTriangleValid[candidate.Index] = false;
                                foreach (var index in neighborVertexIndices) {
                                    mesh.Vertices[index].TryRemoveNeighborTriangleIndex(candidate.Index);
                                }
                            }
                        }
                        // The merged vertex is retired; CanSimplifyFurther compares this lower
                        // count against the goal and uses it for its steady counter.
                        isVertexValid[nextPossibleVertexIndex] = false;
                        validVertexCount--;
                        for (int j = 0; j < neighborVertexIndices.Count; j++) {
                            mesh.Vertices[neighborVertexIndices[j]].TryRemoveNeighborVertexIndex(nextPossibleVertexIndex);
                        }
                    }

                }
                // Vertices and triangles are removed only here, so the indices used during the
                // loop stay stable.
                mesh.Clean(isTriangleValid, isVertexValid);
                mesh.FixTriangleIndicesToFaceCenterPoint();
            }
            catch (Exception e) {
                // Errors are written to the console and then rethrown to the caller.
                Console.WriteLine(e.Message + e.StackTrace + e.Source);
                throw e;
            }
            
        }

        
        /// <param name="nextIndex">next possible reduction index</param>
        /// <param name="normalDeviations"> normal deviation of each vertex, acquired by calculate normals </param>
        /// <param name="meanDeviation">mean normal deviation</param>
        private static bool CanSimplifyFurther(ref Random rand, ref int nextIndex, bool[] isVertexValid, LaserScanMesh mesh, List<double> normalDeviations, double meanDeviation, int validVertexCount, int goalVertexCount, bool[] isVertexAbleToSimplify, double simplificationGrade, ref int counterSteadyIterations, ref int lastValidVertexCount) {
            // Equality only: the count drops by one per merge, so it meets the goal exactly if it
            // gets there at all.
            if (validVertexCount == goalVertexCount)
                return false;

            // Any change since the last call restarts the count of calls without progress; more
            // than 5000 calls in a row with no merge end the run.
            if (validVertexCount != lastValidVertexCount) {
                lastValidVertexCount = validVertexCount;
                counterSteadyIterations = 0;
            }

            counterSteadyIterations ++ ;

            if (counterSteadyIterations > 5000)
                return false;

            // For example, 1000 vertices give 500 random picks per call; picks may repeat and may
            // hit retired vertices, which fail the first check.
            var maxtriesWithNoImprovement = mesh.Vertices.Count / 2;

            for (int _ = 0; _ < maxtriesWithNoImprovement; _++) {
                // nextIndex is passed by ref, so the caller sees the last pick; that value matters
                // only when true is returned.
                nextIndex = rand.Next(0, isVertexValid.Length);

                if (isVertexValid[nextIndex] && isVertexAbleToSimplify[nextIndex] &&
                    IsSimplifyConditionSatisfied(mesh.Triangles, mesh.Vertices,
                        mesh.Vertices[nextIndex], normalDeviations[nextIndex], meanDeviation,
                        isVertexAbleToSimplify, simplificationGrade))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Collects each distinct vertex of the triangles listed in the vertex's
        /// NeighborTriangleIndices, excluding the vertex itself, in first-seen order. It returns
        /// vertex objects, not indices, and List.Contains makes it quadratic in the neighbour
        /// count.
        /// </summary>
        public static List<LaserScanVertex> GetNeighborVertexIndices(LaserScanMesh mesh, LaserScanVertex vertex) {
            var neighborTriangleIndices = vertex.NeighborTriangleIndices;
            List<TriangleData> neighborsTriangles = new List<TriangleData>();
            List<LaserScanVertex> neighborVertices = new List<LaserScanVertex>();
            List<int> neighborIndices = new List<int>();

            //get triangles that make out the face
            for (int j = 0; j < neighborTriangleIndices.Count; j++)
                neighborsTriangles.Add(mesh.Triangles[neighborTriangleIndices[j]]);

            //get all vertices thad make out the face
            foreach (var triangle in neighborsTriangles) {
                if (!neighborIndices.Contains(triangle.A) && triangle.A != vertex.Index)
                    neighborIndices.Add(triangle.A);
                if (!neighborIndices.Contains(triangle.B) && triangle.B != vertex.Index)
                    neighborIndices.Add(triangle.B);
                if (!neighborIndices.Contains(triangle.C) && triangle.C != vertex.Index)
                    neighborIndices.Add(triangle.C);
            }

            //get vertices from indices
            foreach (var index in neighborIndices)
                neighborVertices.Add(mesh.Vertices[index]);

            return neighborVertices;
        }

        /// <summary>
        /// Gives the same result as GetNeighborVertexIndices above: the distinct other corners of
        /// the vertex's neighbour triangles.
        /// </summary>
        public static List<LaserScanVertex> GetNeighborVertices(LaserScanMesh mesh, LaserScanVertex vertex) {
            var neighborTriangleIndices = vertex.NeighborTriangleIndices;
            List<TriangleData> neighborsTriangles = new List<TriangleData>();
            List<LaserScanVertex> neighborVertices = new List<LaserScanVertex>();
            List<int> neighborIndices = new List<int>();

            //get triangles that make out the face
            for (int j = 0; j < neighborTriangleIndices.Count; j++)
                neighborsTriangles.Add(mesh.Triangles[neighborTriangleIndices[j]]);

            //get all vertices thad make out the face
            foreach (var triangle in neighborsTriangles) {
                if (!neighborIndices.Contains(triangle.A) && triangle.A != vertex.Index)
                    neighborIndices.Add(triangle.A);
                if (!neighborIndices.Contains(triangle.B) && triangle.B != vertex.Index)
                    neighborIndices.Add(triangle.B);
                if (!neighborIndices.Contains(triangle.C) && triangle.C != vertex.Index)
                    neighborIndices.Add(triangle.C);
            }

            //get vertices from indices
            foreach (var index in neighborIndices)
                neighborVertices.Add(mesh.Vertices[index]);

            return neighborVertices;
        }


        /// <summary>
        /// Lazy: each triangle is looked up only as the sequence is enumerated, so later changes to
        /// the list show through.
        /// </summary>
        public static IEnumerable<TriangleData> GetNeighborTriangles(List<TriangleData> triangles , List<int> neighborTriangleIndices)
        {
            foreach (var index in neighborTriangleIndices)
            {
                yield return triangles[index];
            }
        }

        /// <summary>
        /// Finds all the neighbors of the given vertex to see if any of them could be used as a vertex to merge into.
        /// </summary>
        /// <param name="thisVertex">The lowscan vertex with its position </param>
        /// <param name="neighborVertexIndices">integer values of the given neighbors</param>
        /// <param name="bestVertexIndex">index to the best neighbor to combine the given one into</param>
        /// <param name="bestTriangles">all triangles that would result of the simplification</param>
        /// <param name="isVertexAbleToSimplify">Collection of booleans, which stores which vertices are not able to be simplified</param>
        /// <returns>true if a vertex was found that is possible to combine into</returns>
        private static bool BestTrianglesExist(LaserScanMesh mesh, List<int> neighborTriangleIndices, LaserScanVertex thisVertex, List<int> neighborVertexIndices, out int bestVertexIndex, List<TriangleData> bestTriangles, bool[] isVertexAbleToSimplify) {
            // The real triangles change only after a target is found. TriangleData is a reference
            // type, since GetEdgeNeighbor can return null, so SwapOldIndexWithNew edits the
            // objects inside mesh.Triangles, and that edit applies the merge.
            if (BestVertexExist(thisVertex.Index, neighborVertexIndices, neighborTriangleIndices, mesh, bestTriangles, out bestVertexIndex, isVertexAbleToSimplify)) {
                // Discards the trial copies left by BestVertexExist before filling in the
                // rewritten mesh triangles.
                bestTriangles.Clear();
                for (int j = 0; j < neighborTriangleIndices.Count; j++)
                    bestTriangles.Add(SwapOldIndexWithNew(mesh.Triangles[neighborTriangleIndices[j]], thisVertex.Index, bestVertexIndex));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries every neighbour as a merge target on hard copies and keeps the lowest finite
        /// score; ties keep the earlier candidate because the comparison is strict. It returns
        /// false, with bestNeighborIndex at -1, when there are no candidates or every score is
        /// infinite.
        /// </summary>
        private static bool BestVertexExist(int oldVertexIndex, List<int> candidates, List<int> oldTriangleIndices, LaserScanMesh mesh, List<TriangleData> possibleTriangleSet, out int bestNeighborIndex, bool[] isVertexAbleToSimplify) {
            double triangleSetQualityValue;
            double bestTriangleQualityValue = double.PositiveInfinity;
            bestNeighborIndex = -1;
            possibleTriangleSet.Clear();

            foreach (var index in candidates) {
                SwapOldIndicesWithNew(oldTriangleIndices, oldVertexIndex, index, mesh, possibleTriangleSet);
                triangleSetQualityValue = GetTriangleSetsQuality(possibleTriangleSet, candidates, mesh, oldVertexIndex, index, oldTriangleIndices, isVertexAbleToSimplify);
                if (!triangleSetQualityValue.Equals(double.PositiveInfinity) && triangleSetQualityValue < bestTriangleQualityValue) {
                    bestNeighborIndex = index;
                    bestTriangleQualityValue = triangleSetQualityValue;
                }
            }

            if (bestNeighborIndex == -1)
                return false;

            return true;

        }

        /// <summary>
        /// The score is the sum of the shape qualities of the valid new triangles, and lower is
        /// better. A NaN quality, an infinite quality or a failed edge-angle test makes the result
        /// positive infinity, which BestVertexExist treats as a rejection.
        /// </summary>
        private static double GetTriangleSetsQuality(List<TriangleData> newTriangleSet, List<int> vertexIndices, LaserScanMesh mesh, int oldVertexIndex, int newVertexIndex, List<int> oldTriangleIndices, bool[] isVertexAbleToSimplify) {
            var qsum = 0.0;
            double triangleQuality;

            //check triangle qualities of new triangles
            foreach (TriangleData t in newTriangleSet) {
                if (t.IsValid) {
                    triangleQuality = GetTriangleShapeQuality(t, vertexIndices, mesh);
                    // double.Equals, unlike ==, reports NaN as equal to NaN, so this test does
                    // catch a NaN quality from the circumradius chain.
                    if (!triangleQuality.Equals(Double.NaN))
                        qsum += triangleQuality;
                    else
                        return double.PositiveInfinity;
                }
            }

            // A failed angle test marks the old vertex as unable to simplify even if another
            // neighbour scores finitely in the same BestVertexExist call.
            if (!IsNewVertexEdgeAngleCriterionFulfilled(oldTriangleIndices, newVertexIndex, newTriangleSet, mesh)) {
                isVertexAbleToSimplify[oldVertexIndex] = false;
                return double.PositiveInfinity;
            }

            return qsum;
        }

        /// <summary>
        /// method to check if the vertex is holding the edge angle criterium
        /// </summary>
        /// <returns>true if the angle between the newVertex mesh and the surrounding triangles is satisfying the edge angle criterion</returns>
        private static bool IsNewVertexEdgeAngleCriterionFulfilled(List<int> oldTriangles, int newVertex,
            List<TriangleData> newTriangles, LaserScanMesh mesh) {
            // Both sums are taken at the target vertex, first over the old triangles that contain
            // it and then over the rewritten set, in whatever unit GetEdgeAngle returns.
            var oldAngle =
                GetEdgeAngleSumAtVertex(newVertex, oldTriangles, mesh);
            var newAngle = GetEdgeAngleSumAtVertex(newVertex, newTriangles, mesh);
            return Math.Abs(newAngle - oldAngle) < 0.010;
        }

        /// <summary>
        /// Only valid triangles that contain the vertex add to the sum.
        /// </summary>
        private static double
            GetEdgeAngleSumAtVertex(int vertex, List<TriangleData> triangles, LaserScanMesh mesh) {
            var angleSum = 0d;
            foreach (var triangle in triangles)
                if (triangle.IsValid && triangle.Contains(vertex)) angleSum += triangle.GetEdgeAngle(vertex, mesh);

            return angleSum;
        }

        /// <summary>
        /// Reads triangles straight from mesh.Triangles and does not check IsValid.
        /// </summary>
        private static double GetEdgeAngleSumAtVertex(int vertex, List<int> triangleIndices, LaserScanMesh mesh) {
            var angleSum = 0d;
            foreach (var index in triangleIndices)
                if (mesh.Triangles[index].Contains(vertex))
                    angleSum += mesh.Triangles[index].GetEdgeAngle(vertex, mesh);
            return angleSum;
        }

        /// <summary>
        /// Returns positive infinity for an invalid triangle or when two corners coincide; lower
        /// values mean better-shaped triangles.
        /// </summary>
        private static double GetTriangleShapeQuality(TriangleData triangle, List<int> vertexIndices,
            LaserScanMesh mesh) {
            if (!triangle.IsValid)
                return double.PositiveInfinity;

            // FirstOrDefault returns the corner index itself when vertexIndices holds it, or 0,
            // the int default, when it does not, so a missing corner reads vertex 0.
            var a = mesh.Vertices[vertexIndices.FirstOrDefault(x => x == triangle.A)].Position;
            var b = mesh.Vertices[vertexIndices.FirstOrDefault(x => x == triangle.B)].Position;
            var c = mesh.Vertices[vertexIndices.FirstOrDefault(x => x == triangle.C)].Position;

            //smallest edge length
            double smallestedgeLength = double.PositiveInfinity;
            var edgeLength = a.DistanceTo(b);
            if (edgeLength < smallestedgeLength)
                smallestedgeLength = edgeLength;
            edgeLength = a.DistanceTo(c);
            if (edgeLength < smallestedgeLength)
                smallestedgeLength = edgeLength;
            edgeLength = b.DistanceTo(c);
            if (edgeLength < smallestedgeLength)
                smallestedgeLength = edgeLength;

            if (smallestedgeLength == 0)
                return double.PositiveInfinity;
            //local division by zero

            double circumscribedRadius = CircumscribedCircleRadius(b.DistanceTo(c), a.DistanceTo(c), a.DistanceTo(b));

            // The ratio grows as triangles get thinner: an equilateral triangle gives the minimum
            // 1/√3 ≈ 0.577, and a 3-4-5 triangle gives 2.5 / 3 ≈ 0.833.
            return circumscribedRadius / smallestedgeLength;
        }

        /// <summary>
        /// Law of sines, R = a / (2 sin α), with α the angle opposite edge a; for sides 5, 3 and 4,
        /// α is 90°, so R = 2.5.
        /// </summary>
        private static double CircumscribedCircleRadius(double edgeA, double edgeB, double edgeC) {
            double alpha = LawOfCosAngleofA(edgeA, edgeB, edgeC);
            double divisor = 2 * Math.Sin(alpha);
            // Exactly zero only when α is 0; a NaN angle passes through as a NaN radius.
            if (divisor == 0)
                return double.PositiveInfinity;
            return edgeA / divisor;
        }

        private static double
            LawOfCosAngleofA(double a, double b, double c) //side a is opposite from the angle alpha, that is calculated
        {
            // Law of cosines: for a = 5, b = 3 and c = 4 the argument is (9 + 16 − 25) / 24 = 0,
            // giving π/2. Math.Acos returns NaN for arguments outside [−1, 1], and a zero b or c
            // divides by zero.
            return Math.Acos((-Math.Pow(a, 2) + Math.Pow(b, 2) + Math.Pow(c, 2)) / (2 * c * b));
        }

        /// <summary>
        /// Edits the given object in place and returns it; it is used only once a merge target has
        /// been chosen.
        /// </summary>
        private static TriangleData SwapOldIndexWithNew(TriangleData triangle, int oldIndex, int newIndex) {
            if (triangle.A == oldIndex)
                triangle.A = newIndex;

            if (triangle.B == oldIndex)
                triangle.B = newIndex;

            if (triangle.C == oldIndex)
                triangle.C = newIndex;
            return triangle;
        }

        private static TriangleData SwapOldIndexWithNewHardCopy(TriangleData triangle, int oldIndex, int newIndex) {
            // Copies first so the mesh triangle stays untouched; the checks read the original,
            // which holds the same indices.
            TriangleData triangleCopy = new TriangleData(triangle);
            
            if (triangle.A == oldIndex)
                triangleCopy.A = newIndex;

            if (triangle.B == oldIndex)
                triangleCopy.B = newIndex;

            if (triangle.C == oldIndex)
                triangleCopy.C = newIndex;
            
            return triangleCopy;
        }

        /// <summary>
        /// only a copy of the triangle gets swapped, so no reference is overriden
        /// </summary>
        private static void SwapOldIndicesWithNew(IList<int> neighborTriangleIndices, int oldIndex,
            int newIndex, LaserScanMesh mesh, List<TriangleData> ret) {
            // ret is the caller's reusable list and is cleared on each call.
            ret.Clear();
            for (int j = 0; j < neighborTriangleIndices.Count; j++)
                ret.Add(SwapOldIndexWithNewHardCopy(mesh.Triangles[neighborTriangleIndices[j]], oldIndex, newIndex));
        }
        
        private static bool IsSimplifyConditionSatisfied(List<TriangleData> triangles, List<LaserScanVertex> vertices,
            LaserScanVertex thisVertex, double thisDeviation, double mean, bool[] isVertexAbleToSimplify, double simplificationGrade) 
        {
            // Written as a negated comparison so that a NaN deviation also fails. With a grade of 2
            // and a mean of 0.4, the deviation must be at most 0.2; on a flat area both are 0.
            if (!(thisDeviation * simplificationGrade <= mean))
            {
                // The flag is never set back to true, so a vertex that fails once is skipped for
                // the rest of the run.
                isVertexAbleToSimplify[thisVertex.Index] = false;
                return false;
            }
            // Boundary vertices, which have an edge with a single triangle, are never merged.
            if (!IsVertexInner(triangles, vertices, thisVertex.Index))
            {
                isVertexAbleToSimplify[thisVertex.Index] = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each vertex, averages |n1 − n2| / d² over its Neighbors list, where d is the
        /// distance between positions; a normal difference of 0.1 at distance 0.5 contributes 0.1 /
        /// 0.25 = 0.4. gradientMean is the plain mean over all vertices and is NaN for an empty
        /// list. A neighbour at the same position divides by zero, giving infinity or NaN.
        /// </summary>
        public static List<double> CalculateNormalDeviation(List<LaserScanVertex> laserScanVertices,
            out double gradientMean) {
            var normalDeviation = new List<double>(laserScanVertices.Count);
            // Pre-filled so that each entry can be assigned by index.
            normalDeviation.AddRange(Enumerable.Repeat(0d, laserScanVertices.Count));

            double normalDeviationOverNeighbourSum;
            double 
                normalDeviationSum =
                    0d; //in order to calculate mean deviation in the end gathered in the function(no O(n))

            for (int i = 0; i < laserScanVertices.Count; i++) {
                //for every vertex, look at all its neighbouring vertices and calculate the normal deviations
                LaserScanVertex v1 = laserScanVertices[i];
                normalDeviationOverNeighbourSum = 0d;

                for (int j = 0; j < v1.Neighbors.Count; j++) {
                    //for every neighbor

                    LaserScanVertex v2 = laserScanVertices[v1.Neighbors[j]];
                    var distance = v1.Position.DistanceTo(v2.Position);
                    var thisNormalDeviation = v1.Normal.DistanceTo(v2.Normal) / (distance * distance);
                    normalDeviationOverNeighbourSum += thisNormalDeviation;
                }

                // A vertex with no neighbours keeps a deviation of 0.
                if (v1.Neighbors.Count > 0)
                    normalDeviationOverNeighbourSum /= v1.Neighbors.Count;
                normalDeviation[i] = normalDeviationOverNeighbourSum;

                normalDeviationSum += normalDeviationOverNeighbourSum;
            }

            gradientMean = normalDeviationSum / laserScanVertices.Count;
            return normalDeviation;
        }

        /// <summary>
        /// True when the two indices differ and at least one valid triangle in the whole list
        /// contains both; it scans every triangle.
        /// </summary>
        private static bool IsEdgeValid(List<TriangleData> triangles, int first, int second) {
            if (first == second)
                return false;

            foreach (var triangle in triangles)
                if (triangle.IsValid && triangle.Contains(first) && triangle.Contains(second))
                    return true;

            return false;
        }

        private static bool IsEdgeInner(List<TriangleData> triangles, List<LaserScanVertex> vertices, int first, int second) {
            int edgesNeighboringTriangleCount = GetEdgesNeighboringTriangleCount(triangles, vertices, first, second);

            // Exactly two valid triangles means the edge is shared on both sides; 1 is a border
            // edge, and 0 or more than 2 also count as not inner.
            if (edgesNeighboringTriangleCount == 1)
                return false;
            if (edgesNeighboringTriangleCount == 2)
                return true;
            return false;
        }
        public static TriangleData GetEdgeNeighbor(List<TriangleData> triangles, List<LaserScanVertex> vertices, int firstVertex, int secondVertex, TriangleData triangle) {
            // Returns the first triangle around firstVertex, other than the given one, that has
            // secondVertex as a corner, or null if there is none; IsValid is not checked here.
            foreach (var neighborTriangleIndex in vertices[firstVertex].GetNeighborTriangles(triangles))
                if (!neighborTriangleIndex.Equals(triangle)) {
                    if (neighborTriangleIndex.A == secondVertex)
                        return neighborTriangleIndex;
                    if (neighborTriangleIndex.B == secondVertex)
                        return neighborTriangleIndex;
                    if (neighborTriangleIndex.C == secondVertex)
                        return neighborTriangleIndex;
                }

            return null;
        }

        public static bool HasEdgeNeighbor(List<TriangleData> triangles, List<LaserScanVertex> vertices, int first, int second, TriangleData triangle) {
            if (GetEdgeNeighbor(triangles, vertices, first, second, triangle) != null)
                return true;
            return false;
        }

        public static bool IsVertexInner(List<TriangleData> triangles, List<LaserScanVertex> vertices,
            int vertexIndex) {
            // Fewer than three surrounding triangles cannot close a fan around the vertex.
            if (vertices[vertexIndex].NeighborTriangleIndices.Count < 3)
                return false;

            // Every edge to a listed neighbour must be shared by exactly two valid triangles; a
            // single border edge makes the vertex outer.
            foreach (int neighborIndex in vertices[vertexIndex].Neighbors)
                if (!IsEdgeInner(triangles, vertices, vertexIndex, neighborIndex))
                    return false;

            return true;
        }

        /// <summary>
        /// Union of the triangle lists of the three corners, without duplicates and in first-seen
        /// order; it holds every triangle that shares at least one corner with this one.
        /// </summary>
        public static List<int> GetFaceNeighbors(int triangleIndex, List<TriangleData> triangles, List<LaserScanVertex> vertices) {
            List<int> ret = new List<int>();

            var a = triangles[triangleIndex].A;
            var b = triangles[triangleIndex].B;
            var c = triangles[triangleIndex].C;

            foreach (int index in vertices[a].NeighborTriangleIndices)
                if (!ret.Contains(index))
                    ret.Add(index);

            foreach (int index in vertices[b].NeighborTriangleIndices)
                if (!ret.Contains(index))
                    ret.Add(index);

            foreach (int index in vertices[c].NeighborTriangleIndices)
                if (!ret.Contains(index))
                    ret.Add(index);

            return ret;
        }
    
        /// <summary>
        /// Three entries in edge order AB, AC, BC; an entry is null where no other triangle shares
        /// that edge.
        /// </summary>
        public List<TriangleData> GetFaceEdgeNeighbors(List<LaserScanVertex> vertices, List<TriangleData> triangles, int triangleIndex)
        {
            var ret = new List<TriangleData>();

            var vertexA = triangles[triangleIndex].A;
            var vertexB = triangles[triangleIndex].B;
            var vertexC = triangles[triangleIndex].C;
                
            ret.Add(GetEdgeNeighbor(triangles, vertices, vertexA, vertexB, triangles[triangleIndex]));
            ret.Add(GetEdgeNeighbor(triangles, vertices, vertexA, vertexC, triangles[triangleIndex]));
            ret.Add(GetEdgeNeighbor(triangles, vertices, vertexB, vertexC, triangles[triangleIndex]));

            
            

            return ret;
        }

        /// <summary>
        /// counts how many neighbors from the edge given by the two indices the way around exist
        /// </summary>
        /// <returns>either 1 (meaning the edge is outer) 2 (edge is inner) or another value if there is an error</returns>
        public static int GetEdgesNeighboringTriangleCount(List<TriangleData> triangles,
            List<LaserScanVertex> vertices, int first, int second) {
            
            // A vertex with no triangle list gives 0, which IsEdgeInner treats as not inner.
            if (vertices[first].NeighborTriangleIndices == null ||
                vertices[first].NeighborTriangleIndices.Count == 0)
                return 0;

            IEnumerable<TriangleData> tris = vertices[first].GetNeighborTriangles(triangles);

            int triangleCount = 0;

            // The else-if chain counts each triangle at most once, even if it names second in more
            // than one corner.
            foreach (var triangle in tris) {
                if (triangle.IsValid)
                {
                    if (triangle.A == second)
                        triangleCount++;
                    else if (triangle.B == second)
                        triangleCount++;
                    else if (triangle.C == second)
                        triangleCount++;
                }
            }
            

            return triangleCount;
        }
    }

}
