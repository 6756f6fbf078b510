/*
 * Builds and edits a triangle mesh from laser-scan points in one of three ways: by draping points
 * over a subdivided icosahedron sphere, by filtering a Delaunay triangulation, or by taking given
 * triangle indices. Each way fills the shared Vertices and Triangles lists, where triangle corners
 * are indices into Vertices. Vertex neighbor lists are derived from the triangles and must be
 * cleared and rebuilt whenever vertices move to new slots. Validity arrays drive Clean, which
 * compacts both lists. Later passes fill holes, merge sphere triangles into their parents, query
 * edges and bounds, and export to a PseudoMesh or to read-only flat views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using BellaFen.Algebra;
using UnityEngine;
using Color = System.Drawing.Color;

namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    ///     Mesh type specialized for Laser Scan meshes.
    /// </summary>
    public class LaserScanMesh : IDisposable
    {
        /// <summary>
        /// Triangle corners and neighbor lists hold indices into this list, so reordering it
        /// requires renumbering the triangles, as Clean does, and rebuilding the neighbor lists.
        /// </summary>
        public List<LaserScanVertex> Vertices;
        public List<Triangles.TriangleData> Triangles;

        /// <summary>
        /// Subdivision level of the sphere, set only by the first constructor and left at zero by
        /// the others. Compress names triangles from it, so it has to match how Triangles was
        /// built.
        /// </summary>
        public readonly int Quality;

        /// <summary>
        /// Name and triangle pairs, used only inside Compress; after a Compress call it keeps that
        /// call's result.
        /// </summary>
        private List<KeyValuePair<string, Triangles.TriangleData>> _tmpSourceTriangleData;

        /// <summary>
        /// Returns a live read-only view over the Triangles list current at the call, three entries
        /// per triangle, without copying the corners.
        /// </summary>
        public IList<int> GetRawTriangleIndices()
        {
            return new VertexIndexWrapper(Triangles);
        }

        /// <summary>
        /// Live read-only view of vertex positions, one per vertex, in Vertices order.
        /// </summary>
        public IList<Vector3D> GetRawVertices()
        {
            return new RawVertexWrapper(Vertices);
        }

        /// <summary>
        /// Set once in each constructor; its translation column also gives Center.
        /// </summary>
        public Matrix4D Matrix { get; private set; }

        /// <summary>
        /// Translation column of Matrix; it is added after the matrix product whenever coordinates
        /// are transformed.
        /// </summary>
        public Vector3D Center => new Vector3D(Matrix.M03, Matrix.M13, Matrix.M23);

        /// <summary>
        /// Radius of the sphere. It is larger than MaximumAllowedMagnitude, so a sphere vertex that
        /// no scan point ever replaced stays at magnitude 1000 and makes its triangles fail
        /// IsVerticePositionsLegit.
        /// </summary>
        private const double _positionMultiplier = 1000;
        /// <summary>
        /// Longest-edge multipliers for the three distance levels in
        /// CheckTriangleValidityForDelaunay; there levels two and three are further multiplied by 2
        /// and 4.
        /// </summary>
        private const double _maxNodeLengthFilterMultiplierOctLevel1 = 2.8;
        private const double _maxNodeLengthFilterMultiplierOctLevel2 = 1.8;
        private const double _maxNodeLengthFilterMultiplierOctLevel3 = 1.3;

        /// <summary>
        /// Positions farther than this from the origin are rejected by IsVerticePositionsLegit and
        /// reported by GetBadVertexIndices.
        /// </summary>
        private double MaximumAllowedMagnitude => 900;
        /// <summary>
        /// Half-angle, in radians, of the cone straight below the scanner in which Delaunay
        /// triangles are dropped. It is read only while the Delaunay constructor runs, so changing
        /// it afterwards does not alter the mesh.
        /// </summary>
        public double TripodAngle = Helper.ToRad(21);

        /// <summary>
        /// Builds a sphere of subdivision level quality and drapes the scan over it: each point
        /// replaces the sphere vertex whose direction is closest to its own, unless an earlier
        /// point matched that vertex at least as closely. Triangles must then pass IsTriangleLegit,
        /// unused vertices are dropped, and neighbor lists are rebuilt. colors needs at least as
        /// many entries as vertices.
        /// </summary>
        public LaserScanMesh(int quality, Matrix4D matrix, List<Vector3D> vertices, List<Color> colors,
            double checkAngle = 80)
        {
            Quality = quality;
            Matrix = matrix;
            var icosa = new Icosahedron(quality);

            Vertices = icosa.Vertices;
            Triangles = icosa.Triangles;

            foreach (var v in Vertices)
            {
                // The normal keeps the unit direction that FindIndex compares against, while the
                // position is scaled out to the sphere radius.
                v.Position = v.Position.Normalized;
                // Positive infinity marks a vertex no scan point has claimed yet, so the first
                // point that reaches it always wins in AddRealVector3D.
                v.CurrentClosestDot = Double.PositiveInfinity;
                v.Normal = new Vector3D(v.Position.X, v.Position.Y, v.Position.Z);
                v.Position *= _positionMultiplier;
            }

            // Neighbor lists must exist before points are added, because FindIndex walks them.
            UpdateNeighbors();
            var start = 0;

            // Every point starts its search at vertex 0.
            for (var index = 0; index < vertices.Count; index++) AddRealVector3D(start, vertices[index], colors[index]);

            // checkAngle, in degrees, is handed through to IsAngleLegit.
            var isTrianglesValid = GetTrianglesValidityForIcosahedron(Triangles, checkAngle);

            // A vertex stays only if a valid triangle uses it, so Clean never drops a vertex that
            // a kept triangle still points at.
            var isVericesValid = GetVerticesValidityFromTriangles(Triangles, Vertices, isTrianglesValid);

            Clean(isTrianglesValid, isVericesValid);
            // Clean copied vertices into new slots without touching their neighbor lists, so those
            // lists are emptied and rebuilt from the renumbered triangles.
            ClearNeighbors();
            UpdateNeighbors();
        }

        /// <summary>
        /// One flag per triangle, true when IsTriangleLegit accepts it.
        /// </summary>
        public bool[] GetTrianglesValidityForIcosahedron(List<Triangles.TriangleData> triangles, double checkAngle = 80)
        {
            var isTrianglesValid = new bool[triangles.Count];

            for (var i = 0; i < triangles.Count; i++)
                if (IsTriangleLegit(triangles[i], checkAngle))
                    isTrianglesValid[i] = true;

            return isTrianglesValid;
        }

        /// <summary>
        /// Flags each vertex that is a corner of at least one valid triangle; isTrianglesValid must
        /// have one entry per triangle, in the same order.
        /// </summary>
        public bool[] GetVerticesValidityFromTriangles(List<Triangles.TriangleData> triangles, List<LaserScanVertex> vertices,
            bool[] isTrianglesValid)
        {
            var isVerticesValid = new bool[vertices.Count];

            for (var i = 0; i < triangles.Count; i++)
                if (isTrianglesValid[i])
                {
                    isVerticesValid[triangles[i].A] = true;
                    isVerticesValid[triangles[i].B] = true;
                    isVerticesValid[triangles[i].C] = true;
                }

            return isVerticesValid;
        }

        /// <summary>
        /// Triangulates the points, keeps the triangles that pass the distance-level filters and
        /// builds the mesh from them. maxNodeWidth and both distances are compared directly with
        /// point coordinates, so they share their units.
        /// </summary>
        public LaserScanMesh(Matrix4D matrix, List<Vector3D> vertices, double cutOffAngle, double cutOffAngleSecondLevel, double cutOffAngleThirdLevel, bool applyTransform, double maxNodeWidth = 0.02, double firstOctDistance = 8, double secondOctDistance = 12)
        {
            Matrix = matrix;
            var d = new Delaunay(vertices.ToArray());
            var isTrianglesValid =
                CheckTriangleValidityForDelaunay(d.Triangles, d.Points, cutOffAngle, cutOffAngleSecondLevel, cutOffAngleThirdLevel, maxNodeWidth, firstOctDistance, secondOctDistance);
            // d.Triangles indexes d.Points, so those points are passed on rather than the input
            // list.
            GenerateMeshFromRawData(d.Points, d.Triangles, applyTransform, isTrianglesValid);
        }

        /// <summary>
        /// Builds the mesh from given points and a flat index list, three indices per triangle,
        /// keeping every triangle.
        /// </summary>
        public LaserScanMesh(Matrix4D matrix, List<Vector3D> vertices, List<int> triangles, bool applyTransform)
        {
            Matrix = matrix;
            GenerateMeshFromRawData(vertices.ToArray(), triangles.ToArray(), applyTransform);
        }

        /// <summary>
        /// Copies the flagged triangles and only the vertices they use. Vertices get new
        /// consecutive indices in order of first use, so unused input points drop out; for example,
        /// a first kept triangle (7, 3, 9) becomes (0, 1, 2). Normals then come from
        /// NormalsCalculator, and neighbor lists are built last.
        /// </summary>
        private void GenerateMeshFromRawData(Vector3D[] vertices, int[] triangles, bool applyTransform, bool[] isTrianglesValid = null)
        {
            var mappedVertexIndices = new Dictionary<int, int>();
            int a;
            int b;
            int c;
            var newIndex = 0;
            // Without flags every triangle is kept.
            var flag = isTrianglesValid == null;

            Vertices = new List<LaserScanVertex>();
            Triangles = new List<Triangles.TriangleData>();

            // index / 3 is the triangle number used to read the flags.
            for (var index = 0; index < triangles.Count(); index += 3)
                if (flag || isTrianglesValid[index / 3])
                {
                    a = triangles[index];
                    b = triangles[index + 1];
                    c = triangles[index + 2];

                    // AddOrGetIndex hands out the next free number when it first sees an input
                    // index, and TryAddLaserScanVertex appends that vertex at once, which keeps
                    // Vertices[k] matching new index k.
                    var newA = AddOrGetIndex(mappedVertexIndices, a);
                    TryAddLaserScanVertex(newA, vertices[a], applyTransform, newIndex);
                    var newB = AddOrGetIndex(mappedVertexIndices, b);
                    TryAddLaserScanVertex(newB, vertices[b], applyTransform, newIndex);
                    var newC = AddOrGetIndex(mappedVertexIndices, c);
                    TryAddLaserScanVertex(newC, vertices[c], applyTransform, newIndex);
                    // newIndex counts the kept triangles, so it is the slot this triangle takes in
                    // Triangles.
                    Triangles.Add(new Triangles.TriangleData(newA, newB, newC, newIndex));
                    newIndex++;
                }

            var normals = new List<Vector3D>();
            // One zero normal per vertex, so CalculateNormals can write by index.
            normals.AddRange(Enumerable.Repeat(Vector3D.Zero, Vertices.Count));
            NormalsCalculator.CalculateNormals(this, normals);

            for (var i = 0; i < Vertices.Count; i++) Vertices[i].Normal = normals[i];

            UpdateNeighbors();
        }

        /// <summary>
        /// Compacts both lists in place: each invalid slot, from the front, takes the last valid
        /// item from the back, then the tail is cut. With vertex flags [T,F,T,F,T], slot 1 takes
        /// vertex 4 and the flags become [T,T,T,F,F]; slot 3 then finds nothing valid after it, the
        /// loop stops and the list is cut to three. Triangle corners are renumbered through the
        /// recorded moves. Both flag arrays are overwritten.
        /// </summary>
        public void Clean(bool[] isTrianglesValid, bool[] isVerticesValid)
        {
            var verticesIndexSwaps = new Dictionary<int, int>();
            var startIndex = isVerticesValid.Length - 1;

            // Used for indexing swaps
            for (var i = 0; i < Vertices.Count; i++)
                if (!isVerticesValid[i])
                {
                    startIndex = GetLastValidIndex(isVerticesValid, startIndex);

                    // The last valid item lies before i, so every slot from i onward is invalid
                    // and nothing is left to move.
                    if (startIndex < i)
                        break;

                    if (i != startIndex)
                    {
                        Vertices[i] = Vertices[startIndex];
                        // Old index to new index, used to renumber triangle corners below.
                        verticesIndexSwaps.Add(startIndex, i);
                        // Marking the emptied slot invalid lets the next search skip it and lets
                        // the tail cut remove it.
                        isVerticesValid[startIndex] = false;
                        isVerticesValid[i] = true;
                    }
                }

            // This gives -1 when nothing is valid, and then the whole list is removed.
            startIndex = GetLastValidIndex(isVerticesValid, startIndex);

            Vertices.RemoveRange(startIndex + 1, Vertices.Count - startIndex - 1);
            Vertices.TrimExcess();

            startIndex = isTrianglesValid.Length - 1;

            for (var i = 0; i < Triangles.Count; i++)
                if (!isTrianglesValid[i])
                {
                    startIndex = GetLastValidIndex(isTrianglesValid, startIndex);

                    if (startIndex < i)
                        break;

                    if (i != startIndex)
                    {
                        Triangles[i] = Triangles[startIndex];
                        isTrianglesValid[startIndex] = false;
                        isTrianglesValid[i] = true;
                    }
                }

            startIndex = GetLastValidIndex(isTrianglesValid, startIndex);

            Triangles.RemoveRange(startIndex + 1, Triangles.Count - startIndex - 1);
            Triangles.TrimExcess();

            // Only corners that point at a moved vertex change. A removed vertex was used by no
            // valid triangle, so no kept triangle refers to it. t is the list's own TriangleData
            // object, so setting its corners updates the mesh.
            for (var i = 0; i < Triangles.Count; i++)
            {
                var t = Triangles[i];
                var A = t.A;
                var B = t.B;
                var C = t.C;

                if (verticesIndexSwaps.TryGetValue(A, out var outA)) t.A = outA;
                if (verticesIndexSwaps.TryGetValue(B, out var outB)) t.B = outB;
                if (verticesIndexSwaps.TryGetValue(C, out var outC)) t.C = outC;
            }
        }

        /// <summary>
        /// Orders each triangle's corners so that the normal (vB − vA) * (vA − vC), which reverses
        /// AB * AC, points within 90° of the direction from Center to the centroid; otherwise B and
        /// C are swapped. Positions and Center must be in the same frame.
        /// </summary>
        public void FixTriangleIndicesToFaceCenterPoint()
        {
            for (var i = 0; i < Triangles.Count; ++i)
            {
                var vA = Vertices[Triangles[i].A].Position;
                var vB = Vertices[Triangles[i].B].Position;
                var vC = Vertices[Triangles[i].C].Position;
                var vCenter = (vA + vB + vC) / 3 - Center;
                var normal = (vB - vA) * (vA - vC);

                if (vCenter.AngleTo(normal) > Math.PI / 2)
                {
                    var swap = Triangles[i].B;
                    Triangles[i].B = Triangles[i].C;
                    Triangles[i].C = swap;
                }
            }
        }

        /// <summary>
        /// Scans down from lastValidIndex for the nearest true flag and returns -1 if there is
        /// none; lastValidIndex must be below indices.Length.
        /// </summary>
        public int GetLastValidIndex(bool[] indices, int lastValidIndex)
        {
            for (int i = lastValidIndex; i >= 0; i--)
                if (indices[i])
                    return i;

            return -1;
        }

        /// <summary>
        /// Appends the vertex for newIndex unless it already exists; in both cases the triangle's
        /// index is recorded on the vertex. Because AddOrGetIndex hands out numbers in order, a
        /// missing vertex always has newIndex equal to Vertices.Count.
        /// </summary>
        private void TryAddLaserScanVertex(int newIndex, Vector3D point, bool applyTransform, int triangleIndex)
        {
            if (Vertices.Count > newIndex)
            {
                Vertices[newIndex].AddNeighborTriangleIndex(triangleIndex);
                return;
            }
            if (applyTransform)
            {
                // Same two steps that GetPseudoMesh uses for export: the Matrix product, then
                // Center added.
                point = (Vector3D)(Matrix * (Vector4D)point);
                point.X += Center.X;
                point.Y += Center.Y;
                point.Z += Center.Z;
            }

            // The normal starts as the position; GenerateMeshFromRawData overwrites it with
            // computed normals.
            var vertex = new LaserScanVertex()
                         {
                             Index = newIndex,
                             Normal = point,
                             Position = point,
                             CurrentClosestDot = double.PositiveInfinity
                         };

            vertex.AddNeighborTriangleIndex(triangleIndex);
            Vertices.Add(vertex);
        }

        /// <summary>
        /// UpdateNeighbors only adds, so this reset is needed before it whenever vertex indices
        /// have changed.
        /// </summary>
        public void ClearNeighbors()
        {
            for (var i = 0; i < Vertices.Count; i++) Vertices[i].Neighbors = new List<int>();
        }

        /// <summary>
        /// Makes the corners of each triangle mutual neighbors. Neighbors already listed are
        /// skipped, so a second run adds nothing.
        /// </summary>
        public void UpdateNeighbors()
        {
            foreach (var triangle in Triangles)
            {
                AddNeighbors(triangle);
            }
        }

        /// <summary>
        /// Sorts the neighbors of vertex vi by angle around it, measured from the first neighbor.
        /// AngleTo gives 0 to π; when the product of the two directions lies within 90° of the
        /// vertex normal, the angle becomes 2π minus that value, which spreads the neighbors over a
        /// full turn.
        /// </summary>
        private void Resort(int vi)
        {
            var votes = new SortedList<double, int>();
            var firstTangent = (Vertices[Vertices[vi].Neighbors[0]].Position - Vertices[vi].Position).Normalized;

            foreach (var t in Vertices[vi].Neighbors)
            {
                var nextTangent = (Vertices[t].Position - Vertices[vi].Position).Normalized;
                double angle = nextTangent.AngleTo(firstTangent);
                if ((nextTangent * firstTangent).AngleTo(Vertices[vi].Normal) < Helper.ToRad(90)) angle = 2 * Math.PI - angle;

                // SortedList rejects equal keys, so ties are nudged by 1e-9 until they are unique.
                while (votes.ContainsKey(angle))
                {
                    angle += 1E-09;
                }

                votes.Add(angle, t);
            }

            Vertices[vi].Neighbors.Clear();

            // Values come out in ascending angle order; the Contains check keeps each neighbor
            // only once.
            foreach (int t in votes.Values)
                if (!Vertices[vi].Neighbors.Contains(t))
                    Vertices[vi].Neighbors.Add(t);
        }

        /// <summary>
        /// The first argument indexes Vertices. Resorting after each insertion keeps every neighbor
        /// list in angular order.
        /// </summary>
        private void AddNeighbor(int triangleIndex, int neighbor)
        {
            if (Vertices[triangleIndex].Neighbors.Contains(neighbor)) return;

            Vertices[triangleIndex].Neighbors.Add(neighbor);
            if (Vertices[triangleIndex].Neighbors.Count >= 2) Resort(triangleIndex);
        }


        /// <summary>
        /// Each corner gets the other two as neighbors.
        /// </summary>
        private void AddNeighbors(Triangles.TriangleData triangle)
        {
            int a = triangle.A, b = triangle.B, c = triangle.C;

            AddNeighbor(a, b);
            AddNeighbor(a, c);

            AddNeighbor(b, a);
            AddNeighbor(b, c);

            AddNeighbor(c, a);
            AddNeighbor(c, b);
        }

        /// <summary>
        /// One search step: among vertex startIndex and its neighbors, picks the one whose normal
        /// gives the smallest 1 − dot with vector3D (0 for the same unit direction, 2 for the
        /// opposite one) and reports that value through angle. Returns startIndex when no neighbor
        /// is strictly better.
        /// </summary>
        private int FindIndexHelper(int startIndex, Vector3D vector3D, ref double angle)
        {
            if (angle < 0) throw new ArgumentOutOfRangeException(nameof(angle));
            int foundIndex = startIndex;
            var closestDot = 1 - Vector3D.Dot(Vertices[startIndex].Normal, vector3D);

            foreach (var currentIndex in Vertices[startIndex].Neighbors)
            {
                var newDot = 1 - Vector3D.Dot(Vertices[currentIndex].Normal, vector3D);

                if (newDot >= closestDot)
                    continue;

                closestDot = newDot;
                foundIndex = currentIndex;
            }

            angle = closestDot;
            return foundIndex;
        }

        /// <summary>
        /// Moves from seed to its best neighbor again and again until a step stays in place;
        /// oldIndex starts at -1 so the first step always runs. The result is a vertex none of
        /// whose neighbors has a closer direction.
        /// </summary>
        private int FindIndex(int seed, Vector3D vector3D, ref double angle)
        {
            for (int oldIndex = -1; oldIndex != seed; oldIndex = seed, seed = FindIndexHelper(oldIndex, vector3D, ref angle)) ;
            return seed;
        }

        /// <summary>
        /// Only applyMatrixToCoordinates is passed on; checkAngle and maximumArea do not change the
        /// result.
        /// </summary>
        public PseudoMesh GetPseudoMesh(double checkAngle = 80, double maximumArea = 10,
            bool applyMatrixToCoordinates = true)
        {
            return GetPseudoMesh(applyMatrixToCoordinates);
        }

        /// <summary>
        /// Exports positions, normals, colors and flat triangle indices in Vertices order, so the
        /// indices stay valid. With applyMatrixToCoordinates, each position gets the Matrix product
        /// and then Center added.
        /// </summary>
        public PseudoMesh GetPseudoMesh(bool applyMatrixToCoordinates = true)
        {
            Vector3D center = new Vector3D(Matrix.M03, Matrix.M13, Matrix.M23);
            var pVertices = new List<Vector3D>(Vertices.Count);
            var pNormals = new List<Vector3D>(Vertices.Count);
            var pColors = new List<UnityEngine.Color32>(Vertices.Count);
            var pTriIndices = new List<int>();

            // Presized so the loop below can write by vertex index.
            pVertices.AddRange(Enumerable.Repeat(Vector3D.Zero, Vertices.Count));
            pNormals.AddRange(Enumerable.Repeat(Vector3D.Zero, Vertices.Count));
            pColors.AddRange(Enumerable.Repeat(new UnityEngine.Color32(), Vertices.Count));

            for (var i = 0; i < Triangles.Count; i++)
            {
                pTriIndices.Add(Triangles[i].A);
                pTriIndices.Add(Triangles[i].B);
                pTriIndices.Add(Triangles[i].C);
            }

            for (var i = 0; i < Vertices.Count; i++)
            {
                var v = Vertices[i].Position;
                if (applyMatrixToCoordinates)
                {
                    v = (Vector3D)(Matrix * (Vector4D)v);
                    v.X += center.X;
                    v.Y += center.Y;
                    v.Z += center.Z;
                }

                pVertices[i] = v;
                // Normals are negated here, and turned by the same matrix as the positions.
                pNormals[i] = -(applyMatrixToCoordinates ? (Vector3D)(Matrix * (Vector4D)Vertices[i].Normal) : Vertices[i].Normal);
                var color = Vertices[i].Color;
                // All four channels, alpha included, are copied unchanged.
                pColors[i] = new UnityEngine.Color32(color.R, color.G, color.B, color.A);
            }

            var newMesh = new PseudoMesh(pVertices, pTriIndices, pNormals, pColors, null)
            {
                Origin = center
            };
            return newMesh;
        }


        /// <summary>
        /// Marks the Delaunay triangles that belong to the scanned surface, based on the octree levels of the laser scan.
        /// Level one reaches up to firstOctDistance, level two up to secondOctDistance, level three lies beyond.
        /// A triangle is dropped when it is degenerate, when one of its edges is longer than the node length allowed
        /// on its level, when its normal deviates from the viewing direction by more than the level's cut-off angle,
        /// or when it lies inside the cone below the tripod.
        /// </summary>
        /// <param name="delaunayTriangles">Triangle indices, three per triangle</param>
        /// <param name="cutOffAngle">Cut-off angle in degrees for the first level</param>
        /// <param name="cutOffAngleSecondLevel">Cut-off angle in degrees for the second level</param>
        /// <param name="cutOffAngleThirdLevel">Cut-off angle in degrees for the third level</param>
        /// <returns>Validity per triangle</returns>
        private bool[] CheckTriangleValidityForDelaunay(int[] delaunayTriangles, Vector3D[] vertices, double cutOffAngle, double cutOffAngleSecondLevel, double cutOffAngleThirdLevel, double maxNodeWidth, double firstOctDistance = 8, double secondOctDistance = 12)
        {
            // One flag per group of three indices; every path below sets its flag before moving
            // on.
            var isTrianglesValid = new bool[delaunayTriangles.Length / 3];

            var dist = 0.0;

            {
                double localDist;

                for (var i = 0; i < delaunayTriangles.Length; i += 3)
                {
                    var indexA = delaunayTriangles[i];
                    var indexB = delaunayTriangles[i + 1];
                    var indexC = delaunayTriangles[i + 2];

                    // Repeated indices or coincident points make a degenerate triangle that has no
                    // usable normal.
                    if (indexA == indexB || indexA == indexC || indexB == indexC)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    var vertexA = vertices[indexA];
                    var vertexB = vertices[indexB];
                    var vertexC = vertices[indexC];

                    var AB = vertexB - vertexA;
                    var AC = vertexC - vertexA;
                    var BC = vertexC - vertexB;

                    if (AB.Magnitude == 0)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    if (AC.Magnitude == 0)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    if (BC.Magnitude == 0)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    // The centroid's distance from the origin, where the scanner sits, picks the
                    // level.
                    var averagedPoint = (vertexA + vertexB + vertexC) / 3;
                    var averagedDistance = averagedPoint.Magnitude;

                    // With maxNodeWidth 0.02 the longest allowed edge is 0.02 · 2.8 = 0.056 on
                    // level one, 0.02 · 1.8 · 2 = 0.072 on level two and 0.02 · 1.3 · 4 = 0.104 on
                    // level three.
                    if (averagedDistance < firstOctDistance)
                    {
                        localDist = maxNodeWidth * _maxNodeLengthFilterMultiplierOctLevel1; // Level One cut
                    }
                    else if (averagedDistance < secondOctDistance)
                    {
                        localDist = maxNodeWidth * _maxNodeLengthFilterMultiplierOctLevel2 * 2; // Level Two cut
                    }
                    else
                    {
                        localDist = maxNodeWidth * _maxNodeLengthFilterMultiplierOctLevel3 * 4; // Level Three cut
                    }

                    if (AB.Magnitude > localDist)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    if (AC.Magnitude > localDist)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    if (BC.Magnitude > localDist)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    //avoid jagged edges
                    var averagedPointNormalized = averagedPoint.Normalized;
                    var cross = AB * AC;
                    var normalVectorNormalized = cross.Normalized;
                    // Angle between the line of sight to the centroid and the face normal.
                    var angle = averagedPointNormalized.AngleTo(normalVectorNormalized);
                    // The angle levels use > where the edge-length levels use <, so a centroid
                    // exactly at firstOctDistance gets the level-two edge limit but the level-one
                    // cut-off angle.
                    double cutOffAngleUsed;
                    // Cutoff angle
                    if (averagedDistance > secondOctDistance) cutOffAngleUsed = cutOffAngleThirdLevel;
                    else if (averagedDistance > firstOctDistance) cutOffAngleUsed = cutOffAngleSecondLevel;
                    else cutOffAngleUsed = cutOffAngle;
                    
                    // A zero or negative cut-off falls back to 10 degrees.
                    if (cutOffAngleUsed <= 0) cutOffAngleUsed = 10;

                    var maxAngle = cutOffAngleUsed * (Math.PI / 180);

                    // Folding into 0 to π/2 makes the test independent of winding, which decides
                    // whether the normal faces toward or away from the scanner.
                    if (angle > Math.PI / 2)
                        angle = Math.PI - angle;

                    if (angle > maxAngle)
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    // Angle from straight down; with TripodAngle at 21°, a centroid 15° off the
                    // downward axis is dropped and one 30° off is kept.
                    var angleTripodCutOff = averagedPoint.AngleTo(new Vector3D(0, 0, -1));
                    if (angleTripodCutOff < TripodAngle) // if smaller than
                    {
                        isTrianglesValid[i / 3] = false;
                        continue;
                    }

                    if (AB.Magnitude > dist) dist = AB.Magnitude;
                    if (AC.Magnitude > dist) dist = AC.Magnitude;
                    if (BC.Magnitude > dist) dist = BC.Magnitude;

                    isTrianglesValid[i / 3] = true;
                }
            }

            return isTrianglesValid;
        }

        /// <summary>
        /// The position check runs first, so triangles on unclaimed sphere vertices are rejected
        /// before any angle is computed.
        /// </summary>
        private bool IsTriangleLegit(Triangles.TriangleData triangle, double checkAngle)
        {
            if (!IsVerticePositionsLegit(triangle)) return false;

            if (!IsAngleLegit(triangle, checkAngle)) return false;

            return true;
        }

        //Checks if angles of the triangle are within limits
        private bool IsAngleLegit(Triangles.TriangleData triangle, double checkAngle)
        {
            // Unlike in the Delaunay check, the angle is not folded here, so a face whose winding
            // makes its normal point back toward the origin fails for any checkAngle under 90
            // degrees.
            var point1 = Vertices[triangle.A].Position;
            var point2 = Vertices[triangle.B].Position;
            var point3 = Vertices[triangle.C].Position;
            var cross = (point2 - point1) * (point3 - point1);
            var normalVector = cross.Normalized;

            // checkAngle is in degrees and AngleTo in radians. The mean of the unit directions is
            // not normalised, which AngleTo is insensitive to.
            if (((point1.Normalized + point2.Normalized + point3.Normalized) / 3).AngleTo(normalVector) > Helper.ToRad(checkAngle))
                return false;

            return true;
        }

        /// <summary>
        /// The new number equals the map's size at first sight; for example, inputs 7, 3, 7 give 0,
        /// 1, 0.
        /// </summary>
        private int AddOrGetIndex(IDictionary<int, int> indexMap, int oldIndex)
        {
            if (indexMap.TryGetValue(oldIndex, out var result)) return result;

            result = indexMap.Count;
            indexMap.Add(oldIndex, result);
            return result;
        }

        /// <summary>
        /// FindIndex picks the vertex whose direction is closest to the point's. If that match is
        /// closer than the one stored, the vertex takes the point's real position, the match value
        /// and the color. The chosen index is returned whether or not the vertex changed.
        /// </summary>
        public int AddRealVector3D(int seed, Vector3D vector3D, Color color)
        {
            var angle = Double.PositiveInfinity;
            var vertex = Vector3D.Normalize(new Vector3D(vector3D.X, vector3D.Y, vector3D.Z));
            var indexOfValue = FindIndex(seed, vertex, ref angle);
            // On equal values the earlier point stays. A CurrentClosestDot of -1, as set by
            // CloseHolesInterpolation, can never be beaten, since 1 − dot of two unit vectors is
            // not below zero.
            if (angle >= Vertices[indexOfValue].CurrentClosestDot)
                return indexOfValue;
            Vertices[indexOfValue].Position = vector3D;
            Vertices[indexOfValue].CurrentClosestDot = angle;
            Vertices[indexOfValue].Color = color;
            return indexOfValue;
        }

        /// <summary>
        /// Builds a name from a triangle's position in a list of TrianglesPerQuality(quality)
        /// triangles: a letter from A to T for its twentieth, then one digit from 0 to 3 per level
        /// for its quarter of the block above. For quality 1 and index 37: 80 triangles give blocks
        /// of 4, 37 / 4 = 9 gives J with 1 left over, blocks of 1 then give 1, so the name is J1.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantExplicitArrayCreation")]
        private static string GetTriangleName(int quality, int index)
        {
            var currentCount = TrianglesPerQuality(quality);
            var tmp = new List<string>();

            for (var i = 0; i <= quality; i++)
            {
                int mul = 4;
                if (i == 0)
                    mul = 20;

                var thisCount = currentCount / mul;

                var index2 = index / thisCount;
                index %= thisCount;
                currentCount = thisCount;

                if (i == 0)
                {
                    tmp.Add(((char)(index2 + 'A')).ToString());
                }
                else
                {
                    tmp.Add(index2.ToString());
                }
            }

            return string.Join("", tmp.ToArray());
        }

        /// <summary>
        /// Rotates the corners so the smallest index comes first while keeping their cyclic order,
        /// and with it the winding; (5, 2, 7) becomes (2, 7, 5). When the smallest is already
        /// first, the same instance is returned.
        /// </summary>
        public static Triangles.TriangleData GetPermutatedTriangle(Triangles.TriangleData source) 
        {
            var a = source.A;
            var b = source.B;
            var c = source.C;

            // BCA
            if (b <= a && b <= c)
                return new Triangles.TriangleData(b, c, a);

            // CAB
            if (c <= a && c <= b)
                return new Triangles.TriangleData(c, a, b);

            // ABC
            return source;
        }

        /// <summary>
        /// Merges sphere triangles back into their parents. Triangles are named by their list
        /// position, consecutive ones whose names differ only in the last character are gathered,
        /// and each group of four goes to GetCombinedTriangles. The result replaces the contents of
        /// Triangles. Vertices may move but are never removed, and neighbor lists are left as they
        /// were.
        /// </summary>
        public void Compress(double deviation)
        {
            _tmpSourceTriangleData = new List<KeyValuePair<string, Triangles.TriangleData>>();
            for (var index = 0; index < Triangles.Count; index++)
                _tmpSourceTriangleData.Add(new KeyValuePair<string, Triangles.TriangleData>(GetTriangleName(Quality, index), Triangles[index]));

            var current = Quality;
            var targetTriangles = new List<KeyValuePair<string, Triangles.TriangleData>>();
            var sourceTriangles = new List<KeyValuePair<string, Triangles.TriangleData>>();
            var lastWorkingCombinedTriangleString = "";
            foreach (var d in _tmpSourceTriangleData)
            {
                // Parent name, for example J for J1.
                var name = d.Key.Substring(0, d.Key.Length - 1);
                // Names at the deepest level have Quality + 1 characters.
                var isDeepestLevel = d.Key.Length == current + 1;
                if (isDeepestLevel)
                {
                    // A new parent begins, so the previous parent's pending triangles are kept
                    // unmerged.
                    if (lastWorkingCombinedTriangleString != name)
                    {
                        targetTriangles.AddRange(sourceTriangles);
                        sourceTriangles.Clear();
                    }

                    lastWorkingCombinedTriangleString = name;
                    sourceTriangles.Add(d);
                }
                else
                {
                    targetTriangles.Add(d);
                }


                // Four siblings collected, so they are tested against their parent.
                if (sourceTriangles.Count == 4)
                {
                    targetTriangles.AddRange(GetCombinedTriangles(sourceTriangles, deviation));
                    sourceTriangles.Clear();
                }
            }

            _tmpSourceTriangleData = targetTriangles;

            Triangles.Clear();
            foreach (var variable in _tmpSourceTriangleData)
            {
                Triangles.Add(variable.Value);
            }
        }

        /// <summary>
        /// Projects q onto the infinite line through p1 and p2 by removing the part of q − p1 that
        /// is perpendicular to p2 − p1; the result may lie outside the segment.
        /// </summary>
        private static Vector3D ClosestPoint(Vector3D q, Vector3D p1, Vector3D p2)
        {
            var pqVec = p2 - p1;
            var pointToPqVec = q - p1;

            var tmp = pointToPqVec - pqVec * (Vector3D.Dot(pointToPqVec, pqVec) / pqVec.SqrMagnitude);

            return q - tmp;
        }

        /// <summary>
        /// Assumes four siblings in order: the first three each have their A corner at a corner of
        /// the parent, and the fourth is the middle triangle whose corners sit on the edges v1–v2,
        /// v2–v3 and v1–v3. If each middle corner lies within deviation of its edge line, those
        /// corners move onto the lines and one parent triangle replaces the four; otherwise all
        /// four are returned unchanged.
        /// </summary>
        private IEnumerable<KeyValuePair<string, Triangles.TriangleData>> GetCombinedTriangles(IList<KeyValuePair<string, Triangles.TriangleData>> fourTriangles,
            double deviation)
        {
            var result = new List<KeyValuePair<string, Triangles.TriangleData>>();
            var name = fourTriangles[0].Key.Substring(0, fourTriangles[0].Key.Length - 1);
            var A = fourTriangles[0].Value.A;
            var B = fourTriangles[1].Value.A;
            var C = fourTriangles[2].Value.A;

            var v1 = Vertices[A].Position;
            var v2 = Vertices[B].Position;
            var v3 = Vertices[C].Position;

            var aPrime = Vertices[fourTriangles[3].Value.A].Position;
            var bPrime = Vertices[fourTriangles[3].Value.B].Position;
            var cPrime = Vertices[fourTriangles[3].Value.C].Position;

            var closestA = ClosestPoint(aPrime, v1, v2);
            var closestB = ClosestPoint(bPrime, v2, v3);
            var closestC = ClosestPoint(cPrime, v1, v3);

            if (closestA.DistanceTo(aPrime) < deviation &&
                closestB.DistanceTo(bPrime) < deviation &&
                closestC.DistanceTo(cPrime) < deviation)
            {
                // Vertices are shared, so this moves these corners in every triangle that uses
                // them.
                Vertices[fourTriangles[3].Value.A].Position = closestA;
                Vertices[fourTriangles[3].Value.B].Position = closestB;
                Vertices[fourTriangles[3].Value.C].Position = closestC;

                var kvp = new KeyValuePair<string, Triangles.TriangleData>(name, new Triangles.TriangleData(A, B, C));

                result.Add(kvp);
            }
            else
            {
                result.AddRange(fourTriangles);
            }

            return result;
        }

        /// <summary>
        /// Each level splits every triangle into four: quality 0 gives 20 and quality 2 gives 20 ·
        /// 16 = 320.
        /// </summary>
        public static int TrianglesPerQuality(int quality)
        {
            return 20 * (int)Math.Pow(4, quality);
        }

        /// <summary>
        /// An unmapped vertex takes the mean position of its mapped neighbors when it has at least
        /// one of them and no more than level unmapped ones. level must be 1 to 7 and
        /// iterationCount 1 to 100; other values return without change. Updates happen in place, in
        /// index order.
        /// </summary>
        public void CloseHolesInterpolation(int level, int iterationCount)
        {
            if (level > 7 || level < 1) return;
            if (iterationCount > 100 || iterationCount < 1) return;

            for (var p = 0; p < iterationCount; p++)
                for (var i = 0; i < Vertices.Count; i++)
                    if (!Vertices[i].IsMappedToRealPosition)
                    {
                        var countOfVertices = 0;
                        var countVerticeUsed = 0;
                        var averageVertice = new Vector3D(0, 0, 0);
                        foreach (var node in Vertices[i].Neighbors)
                            if (Vertices[node].IsMappedToRealPosition)
                            {
                                averageVertice += Vertices[node].Position;
                                countVerticeUsed += 1;
                            }
                            else
                            {
                                countOfVertices += 1;
                            }

                        if (countVerticeUsed != 0 && countOfVertices <= level)
                        {
                            averageVertice /= countVerticeUsed;
                            Vertices[i].Position = averageVertice;
                            // -1 stops any later AddRealVector3D call from replacing this
                            // position.
                            Vertices[i].CurrentClosestDot = -1;
                        }
                    }
        }

        /// <summary>
        /// A pass reuses positions already changed in that same pass, so holes fill from their
        /// edges inward over the passes.
        /// </summary>
        public void CloseHoles(int smoothness)
        {
            for (var p = 0; p < smoothness; p++)
                for (var i = 0; i < Vertices.Count; i++)
                    CloseHolesI(i);
        }

        /// <summary>
        /// A vertex whose magnitude is below 1.1 takes the position of the neighbor with the
        /// largest magnitude above 1.1, if any; the bar rises with each change because the current
        /// position is compared every time. Vertices at or above 1.1 stay as they are.
        /// </summary>
        private void CloseHolesI(int index)
        {
            if (!(Vertices[index].Position.Magnitude < 1.1))
                return;

            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var neigh in Vertices[index].Neighbors)
            {
                var p = new Vector3D(Vertices[neigh].Position.X, Vertices[neigh].Position.Y, Vertices[neigh].Position.Z);

                if (!(p.Magnitude > 1.1) || !(p.Magnitude > Vertices[index].Position.Magnitude)) continue;

                Vertices[index].Position = p;
            }
        }

        /// <summary>
        /// Counts the triangles around vertex first that also contain vertex second: 1 for a border
        /// edge, 2 for an inner edge.
        /// </summary>
        public int GetEdgesNeighboringTriangleCount(int first, int second)
        {
            var triangles = Vertices[first].GetNeighborTriangles(Triangles);
            int c = 0;
            foreach (var t in triangles)
                if (t.A == second || t.B == second || t.C == second)
                    ++c;

            return c;
        }

        /// <summary>
        /// Exactly two triangles mean inner; zero, one or more than two count as not inner.
        /// </summary>
        public bool IsEdgeInner(int first, int second)
        {
            var c = GetEdgesNeighboringTriangleCount(first, second);

            if (c == 1) return false; // is outer triangle
            if (c == 2) return true;

            return false;
        }

        /// <summary>
        /// Returns the first triangle around first, other than triangle, that also has second as a
        /// corner, or null if there is none; the comparison uses TriangleData.Equals.
        /// </summary>
        public Triangles.TriangleData GetEdgeNeighbor(int first, int second, Triangles.TriangleData triangle)
        {
            foreach (var tri in Vertices[first].GetNeighborTriangles(Triangles))
                if (!tri.Equals(triangle))
                {
                    if (tri.A == second) return tri;
                    if (tri.B == second) return tri;
                    if (tri.C == second) return tri;
                }

            return null;
        }

        public bool HasEdgeNeighbor(int first, int second, Triangles.TriangleData triangle)
        {
            return GetEdgeNeighbor(first, second, triangle) != null;
        }

        /// <summary>
        /// True when every edge to a neighbor is inner; a vertex with no neighbors also counts as
        /// inner.
        /// </summary>
        public bool IsVertexInner(int vertexIndex)
        {
            foreach (var j in Vertices[vertexIndex].Neighbors)
                if (!IsEdgeInner(vertexIndex, j))
                    return false;

            return true;
        }

        /// <summary>
        /// Axis-aligned bounds of the positions as stored, without Matrix. Each extent is raised to
        /// at least 0.001, so a flat scan, for example one with all Z equal, still gives a box of
        /// non-zero thickness.
        /// </summary>
        public BoundsD GetBounds(bool swapYWithZ)
        {
            var min = new Vector3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            var max = new Vector3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
            foreach (LaserScanVertex t in Vertices)
            {
                if (t.Position.X < min.X)
                    min.X = t.Position.X;
                if (t.Position.Y < min.Y)
                    min.Y = t.Position.Y;
                if (t.Position.Z < min.Z)
                    min.Z = t.Position.Z;

                if (t.Position.X > max.X)
                    max.X = t.Position.X;
                if (t.Position.Y > max.Y)
                    max.Y = t.Position.Y;
                if (t.Position.Z > max.Z)
                    max.Z = t.Position.Z;
            }

            var localBounds = new BoundsD();
            localBounds.SetMinMax(min, max);

            // The swap happens before the extent clamp, so the clamp applies to the returned axes.
            if (swapYWithZ)
                localBounds = localBounds.ToEngineeringCoordinates();

            Vector3D onlyExtent = localBounds.Extents;
            onlyExtent.X = Math.Max(onlyExtent.X, 0.001);
            onlyExtent.Y = Math.Max(onlyExtent.Y, 0.001);
            onlyExtent.Z = Math.Max(onlyExtent.Z, 0.001);
            localBounds.Extents = onlyExtent;

            return localBounds;
        }

        /// <summary>
        /// Nothing is released here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Rejects a triangle that has a corner farther than 900 from the origin, which includes
        /// sphere vertices still at radius 1000, or two corners at the same position.
        /// </summary>
        public bool IsVerticePositionsLegit(Triangles.TriangleData triangle)
        {
            if (Vertices[triangle.A].Position.Magnitude > MaximumAllowedMagnitude ||
                Vertices[triangle.B].Position.Magnitude > MaximumAllowedMagnitude ||
                Vertices[triangle.C].Position.Magnitude > MaximumAllowedMagnitude)
                return false;

            if (Vertices[triangle.A].Position.Equals(Vertices[triangle.B].Position)) return false;

            if (Vertices[triangle.B].Position.Equals(Vertices[triangle.C].Position)) return false;

            if (Vertices[triangle.A].Position.Equals(Vertices[triangle.C].Position)) return false;

            return true;
        }

        /// <summary>
        /// Collects vertices beyond the allowed radius that IsMappedToRealPosition reports as
        /// mapped.
        /// </summary>
        public List<int> GetBadVertexIndices()
        {
            var badIndices = new List<int>();

            for (var index = 0; index < Vertices.Count; index++)
                if (Vertices[index].Position.Magnitude > MaximumAllowedMagnitude &&
                    Vertices[index].IsMappedToRealPosition)
                    badIndices.Add(index);

            return badIndices;
        }

        /// <summary>
        /// Read-only flat view of triangle corners, where entry 3t + k is corner k of triangle t.
        /// It holds the list itself, so later changes to that list show through. Every mutating
        /// member throws NotSupportedException.
        /// </summary>
        public class VertexIndexWrapper : IList<int>
        {
            private readonly IList<Triangles.TriangleData> _triangles;

            public VertexIndexWrapper(List<Triangles.TriangleData> triangles)
            {
                _triangles = triangles;
            }

            public IEnumerator<int> GetEnumerator()
            {
                for (var i = 0; i < Count; i++)
                    yield return this[i];
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Add(int item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Linear scan over all corners.
            /// </summary>
            public bool Contains(int item)
            {
                return IndexOf(item) >= 0;
            }

            public void CopyTo(int[] array, int arrayIndex)
            {
                for (var i = 0; i < Count; i++)
                    array[arrayIndex + i] = this[i];
            }

            public bool Remove(int item)
            {
                throw new NotSupportedException();
            }

            public int Count => _triangles.Count * 3;

            public bool IsReadOnly => true;

            public int IndexOf(int item)
            {
                for (var i = 0; i < Count; i++)
                    if (this[i] == item)
                        return i;

                return -1;
            }

            public void Insert(int index, int item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public int this[int index]
            {
                get
                {
                    // Index 7 is triangle 2 (7 / 3) and corner B (7 % 3 = 1).
                    var vertexIndex = index % 3;
                    var triangleIndex = index / 3;
                    var triangle = _triangles[triangleIndex];

                    switch (vertexIndex)
                    {
                        case 0:
                            return triangle.A;
                        case 1:
                            return triangle.B;
                        default:
                            return triangle.C;
                    }
                }
                set => throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Read-only view that maps each vertex to its Position; as in the index view, mutating
        /// members throw and later changes to the list show through.
        /// </summary>
        public class RawVertexWrapper : IList<Vector3D>
        {
            private readonly IList<LaserScanVertex> _vertices;

            public RawVertexWrapper(List<LaserScanVertex> vertices)
            {
                _vertices = vertices;
            }

            public IEnumerator<Vector3D> GetEnumerator()
            {
                for (var i = 0; i < Count; i++)
                    yield return this[i];
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Add(Vector3D item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(Vector3D item)
            {
                return IndexOf(item) >= 0;
            }

            public void CopyTo(Vector3D[] array, int arrayIndex)
            {
                for (var i = 0; i < Count; i++)
                    array[arrayIndex + i] = this[i];
            }

            public bool Remove(Vector3D item)
            {
                throw new NotSupportedException();
            }

            public int Count => _vertices.Count;

            public bool IsReadOnly => true;

            /// <summary>
            /// Linear scan that compares positions with Vector3D.Equals.
            /// </summary>
            public int IndexOf(Vector3D item)
            {
                for (var i = 0; i < Count; i++)
                    if (this[i].Equals(item))
                        return i;

                return -1;
            }

            public void Insert(int index, Vector3D item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public Vector3D this[int index]
            {
                get => _vertices[index].Position;
                set => throw new NotSupportedException();
            }
        }
    }
}
