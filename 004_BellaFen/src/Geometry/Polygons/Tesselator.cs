/*
 * Turns a 2D outline, minus optional cut-out outlines, into a triangle mesh, and can also return
 * the boundary rings of the result. CreateTriangles first runs Simplify on every input polygon,
 * which rewrites the caller's vertex lists. It then scales the points to integers and subtracts
 * the cut-outs with the Clipper code. The resulting rings are scaled back and handed together to
 * LibTessDotNet under the non-zero winding rule, and each triangle is copied into a new Mesh2D
 * with its own three vertices. CreateSubTriangles stands apart: it refines a triangle list until
 * every edge is shorter than a limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BellaFen;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Polygons.Clipper;
using BellaFen.Geometry.Polygons.LibTessDotNet;

namespace BellaFen.Geometry.Polygons
{
    public class Tesselator
    {
        public struct Triangle2D
        {
            public Vector2D A;
            public Vector2D B;
            public Vector2D C;

            /// <summary>
            /// Reads only indices 0 to 2, so the list must hold at least three items; any items
            /// past the third are ignored.
            /// </summary>
            public Triangle2D(IList<Vector2D> t)
            {
                A = t[0];
                B = t[1];
                C = t[2];
            }

            public Triangle2D(Vector2D a, Vector2D b, Vector2D c)
            {
                A = a;
                B = b;
                C = c;
            }
        }

        /// <summary>
        /// Vertices is readonly only as a field; the list itself is mutable, and Simplify clears
        /// and refills it in place.
        /// </summary>
        public class Polygon
        {
            public readonly IList<Vector2D> Vertices = new List<Vector2D>();
        }

        /// <summary>
        /// Clipper works on integers, so points are multiplied by 10000 going in and by 0.0001
        /// coming out, keeping four decimal places: 1.23456 becomes 12346 and returns as 1.2346.
        /// The two constants must stay reciprocals, or the output comes back rescaled.
        /// </summary>
        private const double _worldToClipperSpace = 10000d;
        private const double _clipperToWorldSpace = 0.0001;

        /// <summary>
        /// Removes vertices in place from a closed ring, where the last vertex wraps around to the
        /// first. A vertex is dropped when AngleTo between its incoming and outgoing unit
        /// directions is below angleDeviation, or when its incoming edge is no longer than
        /// distanceDeviation. Each test uses the original neighbours, not the vertices kept so far.
        /// </summary>
        public static void Simplify(Polygon polygon, double distanceDeviation = 0.001, double angleDeviation = 0.00001)
        {
            IList<Vector2D> vertices = polygon.Vertices;
            // Zero or one vertex has no edge to test, so the list is left unchanged.
            if (vertices.Count <= 1)
            {
                return;
            }

            var normalizedVertices = new List<Vector2D>();
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector2D v1 = vertices[i];
                Vector2D v0 = i == 0 ? vertices[vertices.Count - 1] : vertices[i - 1];
                Vector2D v3 = i == vertices.Count - 1 ? vertices[0] : vertices[i + 1];
                Vector2D a = (v1 - v0).Normalized;
                Vector2D b = (v3 - v1).Normalized;
                // The corner is nearly straight, so the vertex lies on the line through its
                // neighbours and adds nothing to the shape.
                if (a.AngleTo(b) < angleDeviation)
                {
                    continue;
                }

                // Only the incoming edge is measured, so when two points are close this test drops
                // the later one.
                if ((v1 - v0).Magnitude <= distanceDeviation)
                {
                    continue;
                }

                normalizedVertices.Add(vertices[i]);
            }

            // The results are copied back into the same list object, so any caller holding
            // polygon.Vertices sees the simplified ring.
            vertices.Clear();
            foreach (Vector2D v in normalizedVertices)
            {
                vertices.Add(v);
            }
        }

        /// <summary>
        /// Bisects edge b–c at its midpoint p and queues the two halves, which share apex a;
        /// together they cover exactly the original triangle.
        /// </summary>
        private static void AddSubTriangles(Queue<Triangle2D> q, Vector2D a, Vector2D b, Vector2D c)
        {
            Vector2D p = (b + c) / 2d;
            q.Enqueue(new Triangle2D(a, p, b));
            q.Enqueue(new Triangle2D(a, c, p));
        }

        /// <summary>
        /// Breadth-first refinement: a triangle whose three edges are all below maxLength goes to
        /// the result, and any other triangle is halved and requeued until its pieces pass. An edge
        /// 0.25 long with maxLength 0.1 needs two halvings, to 0.125 and then 0.0625. The output
        /// follows queue order, not input order.
        /// </summary>
        public static List<Triangle2D> CreateSubTriangles(List<Triangle2D> triangles, double maxLength = 0.1)
        {
            List<Triangle2D> result = new List<Triangle2D>();
            Queue<Triangle2D> q = new Queue<Triangle2D>(triangles);

            while (q.Count > 0)
            {
                Triangle2D t = q.Dequeue();
                Vector2D a = t.A;
                Vector2D b = t.B;
                Vector2D c = t.C;

                // Despite their names, lAB is the length of B–C, lAC of A–C and lBC of A–B; each
                // branch below splits the edge matching its own length.
                double lAB = (b - c).Magnitude;
                double lAC = (a - c).Magnitude;
                double lBC = (b - a).Magnitude;

                if (lAB < maxLength && lAC < maxLength && lBC < maxLength)
                {
                    result.Add(t);
                    continue;
                }

                // The longest edge is split, which keeps the pieces from becoming slivers. When
                // edges tie, only the first matching branch runs, so each triangle is split once.
                if (lBC >= lAB && lBC >= lAC)
                {
                    // Edge A–B is longest, so C is the apex and A–B is bisected.
                    AddSubTriangles(q, c, a, b);
                }
                else if (lAC >= lBC && lAC >= lAB)
                {
                    // Edge A–C is longest, so B is the apex and C–A is bisected.
                    AddSubTriangles(q, b, c, a);
                }
                else if (lAB >= lAC && lAB >= lBC)
                {
                    // Edge B–C is longest, so A is the apex and B–C is bisected.
                    AddSubTriangles(q, a, b, c);
                }
            }

            return result;
        }

        public static Mesh2D CreateTriangles(Polygon polygon)
        {
            return CreateTriangles(polygon, null);
        }

        public static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract)
        {
            return CreateTriangles(polygon, polygonsToSubtract, out _, false);
        }

        /// <summary>
        /// The overloads with an out contours parameter pass true and get boundary rings; the
        /// others pass false and skip the second tessellation.
        /// </summary>
        public static Mesh2D CreateTriangles(Polygon polygon, out IList<Polygon> contours)
        {
            return CreateTriangles(polygon, null, out contours, true);
        }

        public static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract,
            out IList<Polygon> contours)
        {
            return CreateTriangles(polygon, polygonsToSubtract, out contours, true);
        }

        private static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract,
            out IList<Polygon> contours, bool generateContours)
        {
            // The caller's polygon and every cut-out are simplified in place before conversion, so
            // their Vertices lists change as a side effect.
            Simplify(polygon);

            List<IntPoint> basePolygon = CreateClipperPolygon(polygon);
            var subtractPolygons = new List<List<IntPoint>>();
            // Null and an empty list both mean nothing is subtracted.
            if (polygonsToSubtract != null)
            {
                foreach (Polygon p in polygonsToSubtract)
                {
                    Simplify(p);
                    subtractPolygons.Add(CreateClipperPolygon(p));
                }
            }

            // The difference can yield zero, one or several rings, hole rings included; all of
            // them go to one tessellator together.
            var polygons = CreateClipperSolutionPolygons(basePolygon, subtractPolygons)
                .Select(CreatePolygon).ToList();

            return CreateTrianglesFromPolygon(polygons, out contours, generateContours);
        }

        private static List<IntPoint> CreateClipperPolygon(Polygon polygon)
        {
            var clipperPolygon = new List<IntPoint>();
            foreach (Vector2D v2 in polygon.Vertices)
            {
                // Rounding snaps each coordinate to the nearest 0.0001 world unit; finer detail is
                // lost at this point.
                var v = new IntPoint(Math.Round(v2.X * _worldToClipperSpace),
                    Math.Round(v2.Y * _worldToClipperSpace));
                clipperPolygon.Add(v);
            }

            return clipperPolygon;
        }

        private static List<List<IntPoint>> CreateClipperSolutionPolygons(List<IntPoint> basePolygon,
            List<List<IntPoint>> subtractPolygons)
        {
            var c = new BellaFen.Geometry.Polygons.Clipper.Clipper(0);

            c.AddPath(basePolygon, PolyType.ptSubject, true);
            // Clip paths are added only when there are any; with none, the result is the subject
            // alone, filled by the non-zero rule.
            if (subtractPolygons.Count > 0)
            {
                c.AddPaths(subtractPolygons, PolyType.ptClip, true);
            }

            var solution = new List<List<IntPoint>>();
            // Both subject and clip are filled by the non-zero rule, the same winding rule LibTess
            // uses afterwards.
            c.Execute(ClipType.ctDifference, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero);

            return solution;
        }

        private static ContourVertex[] CreateLibTessDotNetPolygon(Polygon polygon)
        {
            IList<Vector2D> vertices = polygon.Vertices;

            var ret = new ContourVertex[vertices.Count];
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector2D v = vertices[i];
                // Z is fixed at 0 because LibTess takes 3D points; only X and Y are read back.
                var vec = new Vec3(v.X, v.Y, 0d);
                ret[i] = new ContourVertex(vec);
            }

            return ret;
        }

        private static Polygon CreatePolygon(List<IntPoint> clipperPolygon)
        {
            var polygon = new Polygon();
            foreach (IntPoint v in clipperPolygon)
            {
                var vertex =
                    new Vector2D(v.X * _clipperToWorldSpace, v.Y * _clipperToWorldSpace);
                polygon.Vertices.Add(vertex);
            }

            return polygon;
        }

        private static Mesh2D CreateTrianglesFromPolygon(List<Polygon> polygons,
            out IList<Polygon> contours, bool generateContours)
        {
            // Each Tess instance is filled and tessellated once, so the contour pass below builds
            // a fresh one from the same polygons.
            Tess tess = GenerateTessellator(polygons);
            // Output polygons have at most 3 vertices, so Elements holds 3 vertex indices per
            // triangle.
            tess.Tessellate(WindingRule.NonZero, ElementType.Polygons, 3);

            var mesh = new Mesh2D();
            ContourVertex[] vertices = tess.Vertices;
            int[] elements = tess.Elements;
            int elementCount = tess.ElementCount;
            int c = 0;
            for (int i = 0; i < elementCount; i++)
            {
                int idx = i * 3;
                int iA = elements[idx + 0];
                int iB = elements[idx + 1];
                int iC = elements[idx + 2];
                // An index of -1 marks an unused slot; such an entry is skipped rather than used
                // as an array index.
                if (iA == -1 || iB == -1 || iC == -1)
                {
                    continue;
                }

                ContourVertex pA = vertices[iA];
                ContourVertex pB = vertices[iB];
                ContourVertex pC = vertices[iC];

                var vA = new Vector2D(pA.Position.X, pA.Position.Y);
                var vB = new Vector2D(pB.Position.X, pB.Position.Y);
                var vC = new Vector2D(pC.Position.X, pC.Position.Y);

                // Each triangle adds three new vertices, so shared corners are duplicated in the
                // mesh. Because c counts the vertices added so far, c, c+1 and c+2 are this
                // triangle's; passing them as c, c+2, c+1 swaps B and C and reverses the winding
                // LibTess produced.
                mesh.AddVertex(vA);
                mesh.AddVertex(vB);
                mesh.AddVertex(vC);
                mesh.AddTriangle(c, c + 2, c + 1);
                c += 3;
            }

            if (generateContours)
            {
                contours = new List<Polygon>();
                Tess tess2 = GenerateTessellator(polygons);
                // BoundaryContours yields rings instead of triangles, and Elements then holds one
                // (offset, count) pair per ring pointing into Vertices.
                tess2.Tessellate(WindingRule.NonZero, ElementType.BoundaryContours, 3);
                ContourVertex[] vertices2 = tess2.Vertices;
                int[] elements2 = tess2.Elements;
                elementCount = tess2.ElementCount;
                for (int i = 0; i < elementCount; i++)
                {
                    int idx = i * 2;
                    int offset = elements2[idx + 0];
                    int count = elements2[idx + 1];

                    // A ring with fewer than three points encloses no area and is dropped.
                    if (count < 3)
                    {
                        continue;
                    }

                    var polygon = new Polygon();
                    for (int j = 0; j < count; j++)
                    {
                        ContourVertex d = vertices2[offset + j];
                        polygon.Vertices.Add(new Vector2D(d.Position.X, d.Position.Y));
                    }

                    contours.Add(polygon);
                }
            }
            else
            {
                // An out parameter must be assigned on every path, so callers that did not ask for
                // contours get null.
                contours = null;
            }

            return mesh;
        }

        private static Tess GenerateTessellator(List<Polygon> polygons)
        {
            // tesselate given polygons
            var tess = new Tess();
            foreach (Polygon p in polygons)
            {
                ContourVertex[] lPoly = CreateLibTessDotNetPolygon(p);
                tess.AddContour(lPoly);
            }

            // This is set before Tessellate runs, so LibTess leaves zero-area polygons out of its
            // output.
            tess.NoEmptyPolygons = true;
            return tess;
        }
    }
}
