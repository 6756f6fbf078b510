/*
 * Builds a hidden-line drawing from triangle meshes. Each mesh is rotated into the camera's frame,
 * and its triangles are indexed into one shared VertexList with a per-mesh EdgeList. The resulting
 * VhlTriangle list is sorted by mean X depth. PrepareLines then projects every triangle onto its Y
 * and Z coordinates and walks the sorted list. At each triangle it first lets the triangle mark
 * covered pieces of line blocks that already exist, then adds blocks for the triangle's own drawn
 * edges. The static helpers classify the orientation of 2D point triples and compute where two 2D
 * segments cross.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Geometry.Mesh;
using BellaFen.Algebra;
using UnityEngine;

namespace BellaFen.Geometry.Projections
{
    public class VectorHiddenLine
    {
        /// <summary>
        /// Axis-aligned box around all rotated triangle corners, set once at the end of the
        /// constructor.
        /// </summary>
        public BoundsD Bounds;
        public VertexList VertexList;
        /// <summary>
        /// Triangles in ascending Depth order; PrepareLines relies on this order to decide which
        /// triangles may hide which lines.
        /// </summary>
        public List<VhlTriangle> SortedTriangles;

        /// <summary>
        /// One block per drawn triangle edge, added in the order triangles are visited, so blocks
        /// from earlier triangles are tested against every later triangle.
        /// </summary>
        public List<VhlLineBlock> LineBlocks;
        
        
        /// <summary>
        /// Appends every triangle of addendum to p without sharing vertices: each corner becomes
        /// its own new vertex with a transparent black color and the identity matrix, and one
        /// triangle is added over those three vertices.
        /// </summary>
        private void AddMesh(PseudoMesh p, PseudoMesh addendum)
        {
            List<Vector3D> addendumVertex = addendum.GetVertices(false).ToList();
            Matrix4D identity = Matrix4D.Identity;
            int currentVertexCount = p.Triangles.Count;
            if (addendum.Triangles.Count > 0)    
                for (int i = 0; i < addendum.Triangles.Count / 3; i++)
                {
                    Vector3D a = addendumVertex[addendum.Triangles[i * 3]];
                    Vector3D b = addendumVertex[addendum.Triangles[i * 3 + 1]];
                    Vector3D c = addendumVertex[addendum.Triangles[i * 3 + 2]];
                    p.VerticesAdd(a, a, new Color32(0, 0, 0, 0), identity);
                    p.VerticesAdd(b, b, new Color32(0, 0, 0, 0), identity);
                    p.VerticesAdd(c, c, new Color32(0, 0, 0, 0), identity);
                    p.TrianglesAdd(currentVertexCount + i * 3, currentVertexCount + i * 3 + 1, currentVertexCount + i * 3 + 2);
                }
        }
        
        
        /// <summary>
        /// Grows the running min and max corners to include a, one axis at a time; a point already
        /// inside the box changes nothing.
        /// </summary>
        private static void WidenBounds(Vector3D a, ref Vector3D boundsMax, ref Vector3D boundsMin)
        {
            if (a.X > boundsMax.X) 
            { boundsMax.X = a.X; }
            if (a.Y > boundsMax.Y) 
            { boundsMax.Y = a.Y; }
            if (a.Z > boundsMax.Z) 
            { boundsMax.Z = a.Z; }
            if (a.X < boundsMin.X) 
            { boundsMin.X = a.X; }
            if (a.Y < boundsMin.Y) 
            { boundsMin.Y = a.Y; }
            if (a.Z < boundsMin.Z) 
            { boundsMin.Z = a.Z; }
        }

        /// <summary>
        /// Same as the main constructor, with no clipping applied.
        /// </summary>
        public VectorHiddenLine(ViewDirection viewDirection, List<PseudoMesh> testMeshes, List<string> meshNames, bool remove)
            : this(viewDirection, testMeshes, meshNames, null, remove)
        { }

        /// <summary>
        /// Recursively cuts a triangle at its edge midpoints into three corner triangles and one
        /// middle triangle, adding 4^level triangles to list; all four keep the winding of a, b, c.
        /// Level 1 on (0,0),(2,0),(0,2) gives corner triangles with legs of 1 and the middle
        /// triangle (1,0),(1,1),(0,1).
        /// </summary>
        private void SplitTriangles(ref List<List<Vector3D>> list, Vector3D a, Vector3D b, Vector3D c, int level)
        {
            if (level == 0)
            {
                list.Add(new List<Vector3D>{a, b, c});
            }
            else
            {
                SplitTriangles(ref list, a,                          a + (b - a) / 2d,      a + (c - a) / 2d, level - 1);
                SplitTriangles(ref list, b + (a - b) / 2d,           b,                     b + (c - b) / 2d, level - 1);
                SplitTriangles(ref list, c + (a - c) / 2d,           c + (b - c) / 2d,      c,                level - 1);
                SplitTriangles(ref list, a + (b - a) / 2d,           c + (b - c) / 2d,      a + (c - a) / 2d, level - 1);
            }
        }

        /// <summary>
        /// Level 0 returns the triangle unchanged as a one-element list, so each mesh triangle
        /// yields exactly one VhlTriangle.
        /// </summary>
        private List<List<Vector3D>> GetSmallTriangles(Vector3D a, Vector3D b, Vector3D c)
        {
            List<List<Vector3D>> newList = new List<List<Vector3D>>();
            SplitTriangles(ref newList, a, b, c, 0);
            return newList;
        }

        /// <summary>
        /// meshNames needs an entry for every mesh index, since each triangle takes meshNames[t].
        /// </summary>
        public VectorHiddenLine(ViewDirection viewDirection, List<PseudoMesh> testMeshes, List<string> meshNames, BoundsD? clipBounds, bool remove)
        {
            VertexList = new VertexList();
            
            CameraInfo cameraInfo = new CameraInfo(viewDirection);
            Matrix4D m = cameraInfo.Matrix;
            // The extremes start inverted so the first corner sets both of them; with no triangles
            // at all, these starting values are what Bounds is built from.
            Vector3D boundsMax = new Vector3D(double.MinValue, double.MinValue, double.MinValue);
            Vector3D boundsMin = new Vector3D(double.MaxValue, double.MaxValue, double.MaxValue);
            
            int startIndex = 0;
            List<VhlTriangle> setOfAllTriangles = new List<VhlTriangle>();

            for (int t = 0; t < testMeshes.Count(); t++)
            {
                PseudoMesh testMesh = testMeshes[t];
                // When clipBounds is given, the clipped result is used in place of the mesh for
                // this pass; the assignment does not change testMeshes itself.
                if (clipBounds != null)
                    testMesh = testMeshes[t].Clip((BoundsD)clipBounds);
                // A fresh EdgeList per mesh means edges are matched only within one mesh, while
                // VertexList is shared across all meshes.
                EdgeList edgeList = new EdgeList();
                List<Vector3D> testVertex = testMesh.GetVertices(false).ToList();
                
                List<VhlTriangle> triangleList = new List<VhlTriangle>();
                // Triangles holds index triples; the integer division ignores any trailing indices
                // beyond a multiple of three.
                if (testMesh.Triangles.Count > 0)
                    for (int i = 0; i < testMesh.Triangles.Count / 3; i++)
                    {
                        // Corners are rotated by the camera matrix first, so depth, bounds and the
                        // later 2D projection all work in view coordinates.
                        Vector3D a = m.Rotate(testVertex[testMesh.Triangles[i * 3]]);
                        Vector3D b = m.Rotate(testVertex[testMesh.Triangles[i * 3 + 1]]);
                        Vector3D c = m.Rotate(testVertex[testMesh.Triangles[i * 3 + 2]]);
                        // Bounds use the original corners; subdivision midpoints lie inside the
                        // triangle and could not extend the box.
                        WidenBounds(a, ref boundsMax, ref boundsMin);
                        WidenBounds(b, ref boundsMax, ref boundsMin);
                        WidenBounds(c, ref boundsMax, ref boundsMin);

                        foreach (List<Vector3D> ver in GetSmallTriangles(a,b,c))
                        {
                            Vector3D a2 = ver[0];
                            Vector3D b2 = ver[1];
                            Vector3D c2 = ver[2];
                            // The VhlTriangle constructor turns the corners into VertexList
                            // indices and registers the triangle's edges in edgeList.
                            triangleList.Add(new VhlTriangle(ref VertexList, startIndex, ref edgeList, a2, b2, c2, meshNames[t]));
                        }
                    }
                
                // This mesh's maximum index is assigned to the first GetIndex call in the next iteration.
                startIndex = VertexList.Count;
                setOfAllTriangles.AddRange(triangleList);
            }
            // OrderBy is a stable ascending sort, so triangles of equal Depth keep their mesh and
            // input order.
            SortedTriangles = setOfAllTriangles.OrderBy(o => o.Depth).ToList();
            // Center is the midpoint and size the extent; max (2,4,6) and min (0,0,0) give (1,2,3)
            // and (2,4,6).
            Bounds = new BoundsD((boundsMax + boundsMin)/2d, boundsMax - boundsMin);
            PrepareLines(remove);
        }

        /// <summary>
        /// Needs SortedTriangles and VertexList to be filled already, as the constructor does
        /// before calling it.
        /// </summary>
        private void PrepareLines(bool remove)
        {
            LineBlocks = new List<VhlLineBlock>();
            foreach (VhlTriangle triangle in SortedTriangles)
            {
                // Drops the rotated X, the axis used for depth sorting, and draws in the Y–Z
                // plane.
                Vector2D a = new Vector2D(VertexList.GetVector(triangle.A).Y, VertexList.GetVector(triangle.A).Z);
                Vector2D b = new Vector2D(VertexList.GetVector(triangle.B).Y, VertexList.GetVector(triangle.B).Z);
                Vector2D c = new Vector2D(VertexList.GetVector(triangle.C).Y, VertexList.GetVector(triangle.C).Z);
                // Only blocks from triangles earlier in the sort are tested, and this happens
                // before the current triangle's edges are added. So a triangle never hides its own
                // edges, and a line is never hidden by a triangle that comes before it. The cost
                // grows with blocks times triangles.
                if (remove)
                {
                    foreach (VhlLineBlock existingBlock in LineBlocks)
                        existingBlock.IntersectWithTriangle(a, b, c);    
                }
                // A zero EdgeLine value means the edge is not drawn; any other value becomes the
                // block's line thickness.
                int atoB = triangle.AtoB;
                int btoC = triangle.BtoC;
                int ctoA = triangle.CtoA;
                if (!atoB.Equals(0))
                {
                    LineBlocks.Add(new VhlLineBlock(a , b, atoB, triangle.Name));                
                }
                
                if (!btoC.Equals(0))
                {
                    LineBlocks.Add(new VhlLineBlock(b, c, btoC, triangle.Name));
                }

                if (!ctoA.Equals(0))
                {
                    LineBlocks.Add(new VhlLineBlock(c, a, ctoA, triangle.Name));
                }
            }
        }


        
        /// <summary>
        /// Absolute tolerance shared by Orientation and the vertical-line checks in Intersect, so
        /// it does not scale with coordinate size.
        /// </summary>
        private static double EPS = 0.00001; 
        
        /// <summary>
        /// Returns the turn direction from a to b to c from the sign of a cross product: 1 for a
        /// left turn, -1 for a right turn, 0 when |val| &lt; EPS. For a (0,0), b (1,0), c (1,1),
        /// val = 0·0 − 1·1 = −1, so the result is 1.
        /// </summary>
        public static int Orientation(Vector2D a, Vector2D b, Vector2D c) 
        { 
            double val = (b.Y - a.Y) * (c.X - b.X) - (b.X - a.X) * (c.Y - b.Y); 
            if (Math.Abs(val) < EPS)
                return 0; 
            return (val > 0)? -1: 1;
        }

        /// <summary>
        /// True when c is collinear with a and b within EPS and lies inside their bounding box,
        /// i.e. on the segment.
        /// </summary>
        public static bool PointOnLine(Vector2D a, Vector2D b, Vector2D c)
        {
            return Orientation(a, b, c) == 0
                   && Math.Min(a.X, b.X) <= c.X && c.X <= Math.Max(a.X, b.X)
                   && Math.Min(a.Y, b.Y) <= c.Y && c.Y <= Math.Max(a.Y, b.Y);
        }
        
        public static bool SegmentsIntersect(Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4)
        {
            // General case: p3 and p4 lie on different sides of p1p2, and p1 and p2 on different
            // sides of p3p4. A zero on one side against a nonzero on the other also passes, so a
            // touching endpoint counts.
            int O1 = Orientation(p1, p2, p3);
            int O2 = Orientation(p1, p2, p4);
            int O3 = Orientation(p3, p4, p1);
            int O4 = Orientation(p3, p4, p2);

            if (O1 != O2 && O3 != O4)
                return true;
            
            // Special Cases
            
            // p1, p2 and p3 are collinear and p3 lies on segment p1p2
            if (O1 == 0 && PointOnLine(p1,p2,p3))
                return true;
 
            // p1, p2 and p4 are collinear and p4 lies on segment p1p2
            if (O2 == 0 && PointOnLine(p1,p2,p4))
                return true;
 
            // p3, p4 and p1 are collinear and p1 lies on segment p3p4
            if (O3 == 0 && PointOnLine(p3, p4, p1))
                return true;
 
            // p3, p4 and p2 are collinear and p2 lies on segment p3p4
            if (O4 == 0 && PointOnLine(p3, p4, p2))
                return true;
 
            return false; //Doesn't fall in any of the above cases
        }

        
        /// <summary>
        /// Lists endpoints shared exactly between the two segments, compared by Equals with no
        /// tolerance: one entry for a single shared end, two when both segments join the same pair
        /// of points in either direction, none otherwise.
        /// </summary>
        public static List<Vector2D> GetCommonEndpoints(Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4)
        {
            List<Vector2D> possibleValues = new List<Vector2D>();
            if (p1.Equals(p3))
            {
                possibleValues.Add(p1);
                if (p2.Equals(p4))
                    possibleValues.Add(p2);
            }
            else if (p1.Equals(p4))
            {
                possibleValues.Add(p1);
                if (p2.Equals(p3))
                    possibleValues.Add(p2);
            }
            else if (p2.Equals(p3))
            {
                possibleValues.Add(p2);
                if (p1.Equals(p4))
                    possibleValues.Add(p1);
            }
            else if (p2.Equals(p4))
            {
                possibleValues.Add(p2);
                if (p1.Equals(p3))
                    possibleValues.Add(p1);
            }
            return possibleValues;
        }

        /// <summary>
        /// Returns the crossing point, or null when the segments do not meet or do not meet at a
        /// single proper point. That covers all four points equal, a shared endpoint with a
        /// zero-length segment, identical segments, or collinear segments. Segments sharing just
        /// one endpoint still get that point back from the line formulas.
        /// </summary>
        public static Vector2D? Intersect(Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4)
        {
            if (!SegmentsIntersect(p1, p2, p3, p4))
                return null;
            if (p1.Equals(p2) && p2.Equals(p3) && p3.Equals(p4))
                return null;
            int commonEndpoints = GetCommonEndpoints(p1, p2, p3, p4).Count;

            bool isZeroLength = p1.Equals(p2) || p3.Equals(p4);
            if (commonEndpoints == 1 && isZeroLength)
                return null;
            if (commonEndpoints == 2)
                return null;
            
            if (Orientation(p1,p2,p3) == 0 && Orientation(p1,p2,p4) == 0)
                return null;
            
            // A near-vertical first segment has no usable slope, so x is fixed at p1.X and y is
            // taken from the second line.
            if (Math.Abs(p1.X - p2.X) < EPS)
            {
                double m2 = (p4.Y - p3.Y)/(p4.X - p3.X);
                double c2 = p3.Y - m2 * p3.X;
                double xInt2 = p1.X;
                double yInt2 = m2 * xInt2 + c2;
                return new Vector2D(xInt2, yInt2);
            }

            if (Math.Abs(p3.X - p4.X) < EPS)
            {
                double m1 = (p2.Y - p1.Y)/(p2.X - p1.X);
                double c1 = p1.Y - m1 * p1.X;
                double xInt2 = p3.X;
                double yInt2 = m1 * xInt2 + c1;
                return new Vector2D(xInt2, yInt2);
            }

            // General case via y = mx + c for both lines. For p1 (0,0), p2 (2,2), p3 (0,2), p4
            // (2,0): m = 1, m2a = −1, c = 0, c2a = 2, so x = 2/2 = 1 and y = (2 − 0)/2 = 1.
            double m = (p2.Y - p1.Y) / (p2.X - p1.X);
            double m2a = (p4.Y - p3.Y) / (p4.X - p3.X);
            double c = p1.Y - m * p1.X;
            double c2a = p3.Y - m2a * p3.X;
            double xInt = (c2a - c) / (m - m2a);
            double yInt = (m * c2a - m2a * c) / (m - m2a);
            return new Vector2D(xInt, yInt);
        }
    }
}
