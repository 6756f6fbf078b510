/*
 * Splits a 2D polygon outline into triangles. LoadFromPolygon clears the stored list and tests the
 * outline with IsConcave: a concave outline goes to PolygonEarClipping and any other to
 * Triangulate. Triangulate repeatedly cuts off the triangle at the leftmost vertex, or splits the
 * polygon along a diagonal when GetLeftmostPointInTriangle finds another vertex inside that
 * triangle. All results collect in _triangleList, read through Triangles.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Polygons;
using BellaFen.Geometry.Solids;
using System;
using System.Collections.Generic;
using static BellaFen.Geometry.Polygons.Polygon;
namespace BellaFen.Geometry.Triangles
{
    /// <summary>
    /// Edge1 to Edge3 are stored as given: Triangulate sets them all true, the ear-clipping path
    /// all false.
    /// </summary>
    public class Triangle2D
    {
        public Vector2D Point1;
        public bool Edge1;
        public Vector2D Point2;
        public bool Edge2;
        public Vector2D Point3;
        public bool Edge3;

        public List<Vector2D> Points
        {
            get
            {
                var list = new List<Vector2D>();
                list.Add(Point1);
                list.Add(Point2);
                list.Add(Point3);
                return list;
            }

        }

        public Triangle2D(double x1, double y1, bool e1, double x2, double y2, bool e2, double x3, double y3, bool e3)
        {
            Point1 = new Vector2D(x1, y1);
            Edge1 = e1;
            Point2 = new Vector2D(x2, y2);
            Edge2 = e2;
            Point3 = new Vector2D(x3, y3);
            Edge3 = e3;
        }

        public Triangle2D()
        {

        }
    }

    public class Triangles2D
    {
        public Triangles2D()
        {

        }

        private readonly List<Triangle2D> _triangleList = new List<Triangle2D>();

        /// <summary>
        /// Works right only if source polygon is counterclockwise
        /// </summary>
        public void LoadFromPolygon(List<Vector2D> polygon, List<List<Vector2D>> polygonsToSubtract)
        {
            // Each call replaces the results of the previous one.
            _triangleList.Clear();
            if (IsConcave(polygon))
            {
                // The ear clipper's triangle corners are read from their Y and Z components.
                var polygonEarClipping = new PolygonEarClipping(polygon, PolygonDirection.CountClockwise);
                polygonEarClipping.CutEar();
                foreach (var triangle in polygonEarClipping.Triangles())
                {
                    _triangleList.Add(new Triangle2D(triangle[0].Y, triangle[0].Z, false, triangle[1].Y, triangle[1].Z, false, triangle[2].Y, triangle[2].Z, false));
                }

            }
            else
            {
                // Triangulate removes vertices from the list it is given, so the caller's list is
                // shortened; pass a copy to keep it.
                Triangulate(polygon);
            }
        }
        public void LoadFromPolygon(List<Vector2D> polygon)
        {
            LoadFromPolygon(polygon, null);
        }


        public List<Triangle2D> Triangles
        {
            get
            {
                return _triangleList;
            }
        }

        /// <summary>
        /// Edges become 3D vectors with Z 0, and a turn counts only when consecutive edges differ
        /// by more than 0.005 radians. The first such turn's product of v01 and v12 becomes the
        /// base, and any later one more than 0.9 π (162 degrees) away from it marks the outline
        /// concave.
        /// </summary>
        private bool IsConcave(List<Vector2D> polygon)
        {
            var boundary = new Vector3D[polygon.Count];
            int phase = 0;
            var cross_product_base = new Vector3D();
            for (int i = 0; i <= polygon.Count - 1; i++)
            {
                boundary[i] = new Vector3D(polygon[i].X, polygon[i].Y, 0);
            }            
            // The starting previous edge runs from boundary[Length - 2] to boundary[0], which
            // matches an outline whose last point repeats the first; with fewer than two points
            // these indexes are out of range.
            var v12 = boundary[0] - boundary[boundary.Length - 2];
            for (int j = 0; j <= boundary.Length - 2; j++)
            {
                var v01 = v12;
                v12 = boundary[j + 1] - boundary[j];
                if ((v01.AngleTo(v12) > 0.005) & (phase < 2))
                {
                    var cross_product = v01 * v12;
                    if (phase == 0)
                    {
                        cross_product_base = cross_product;
                        phase = 1;
                    }
                    else
                    {
                        if (cross_product.AngleTo(cross_product_base) > (Math.PI * 0.9))
                            return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Each loop pass either cuts one triangle and removes its tip, or splits the polygon and
        /// empties it to end the loop. A list of exactly three left at the end becomes the final
        /// triangle, and fewer than three add nothing.
        /// </summary>
        private void Triangulate(List<Vector2D> polygon)
        {
            while (polygon.Count > 3)
            {
                int leftmost_point = 0;
                //select leftmost point
                for (int i = 0; i <= polygon.Count - 1; i++)
                {
                    if (polygon[leftmost_point].X > polygon[i].X)
                    {
                        leftmost_point = i;
                    }
                }
                int mid_point = leftmost_point;
                int prev_point = mid_point - 1;
                int next_point = mid_point + 1;
                //fix polygon
                if (prev_point == -1)
                {
                    prev_point = polygon.Count - 1;
                }
                if (next_point == polygon.Count)
                {
                    next_point = 0;
                }
                // v is mid_point when no other vertex lies in the triangle, otherwise the index of
                // a vertex inside it.
                int v = GetLeftmostPointInTriangle(mid_point, prev_point, next_point, polygon);
                //cut main triangle
                if (v == mid_point)
                {    //if there are no points inside, cut leftmost triangle
                    _triangleList.Add(new Triangle2D(
                        polygon[mid_point].X, polygon[mid_point].Y, true,
                            polygon[prev_point].X, polygon[prev_point].Y, true,
                    polygon[next_point].X, polygon[next_point].Y, true));
                    //update polygon
                    polygon.Remove(polygon[mid_point]);
                }
                else
                {
                    //if point is inside, break this polygon into two polygons and starts again
                    var temp1 = new List<Vector2D>();
                    // temp1 takes mid_point through v and temp2 takes v through mid_point, both
                    // inclusive and wrapping, so the diagonal is shared; six points with mid_point
                    // 0 and v 3 give 0,1,2,3 and 3,4,5,0. Both halves are new lists, so recursion
                    // adds to _triangleList without shortening this polygon.
                    int i = mid_point;
                    int finalPoint = v + 1;
                    if (finalPoint == polygon.Count)
                        finalPoint = 0;
                    while (i != finalPoint)
                    {
                        temp1.Add(new Vector2D(polygon[i]));
                        i++;
                        if (i == polygon.Count)
                            i = 0;
                    }
                    Triangulate(temp1);
                    var temp2 = new List<Vector2D>();
                    i = v;
                    finalPoint = mid_point + 1;
                    if (finalPoint == polygon.Count)
                        finalPoint = 0;
                    while (i != finalPoint)
                    {
                        temp2.Add((polygon[i]));
                        i++;
                        if (i == polygon.Count)
                            i = 0;
                    }
                    Triangulate(temp2);
                    // The empty list ends the while loop and skips the final three-point check,
                    // since both halves were already handled.
                    polygon = new List<Vector2D>();
                }
            }

            if (polygon.Count == 3)
            {
                _triangleList.Add(new Triangle2D(polygon[0].X, polygon[0].Y, true, polygon[1].X, polygon[1].Y, true, polygon[2].X, polygon[2].Y, true));
                polygon = new List<Vector2D>();
            }

        }
        /// <summary>
        /// Since mid is the leftmost vertex, each direction from it is ranked by the asin of (mid.Y
        /// − point.Y) over its distance, from -π/2 to π/2. A vertex whose value lies between
        /// nextOne's and previous's is in the wedge at mid, and counts as inside when it is also on
        /// mid's side of the line previous–nextOne. The last such index in list order is returned,
        /// or mid when there is none.
        /// </summary>
        private static int GetLeftmostPointInTriangle(int mid, int previous, int nextOne, List<Vector2D> points)
        {
            int result = mid;
            double[] currentPoint = new double[2];
            int i;
            double distance, angleMainMin, angleMainMax;
            double angle = 0;
            // Swapping makes previous the neighbour with the lower Y, so its angle is the larger
            // and becomes angleMainMax.
            if (points[previous].Y >= points[nextOne].Y)
            {
                int temp = previous;
                previous = nextOne;
                nextOne = temp;
            }
            distance = (points[previous].X - points[mid].X) * (points[previous].X - points[mid].X) + (points[previous].Y - points[mid].Y) * (points[previous].Y - points[mid].Y);
            distance = Math.Sqrt(distance);
            if (distance == 0)
                angleMainMin = Helper.ToRad(90);
            else
                angleMainMin = Math.Asin((points[mid].Y - points[previous].Y) / distance);
            distance = (points[nextOne].X - points[mid].X) * (points[nextOne].X - points[mid].X) + (points[nextOne].Y - points[mid].Y) * (points[nextOne].Y - points[mid].Y);
            distance = Math.Sqrt(distance);
            if (distance == 0)
                angleMainMin = Helper.ToRad(90);
            else
                angle = Math.Asin((points[mid].Y - points[nextOne].Y) / distance);
            angleMainMax = angleMainMin;
            angleMainMin = angle;
            for (i = 0; i <= points.Count - 1; i++)
            {
                if (!(i == mid | i == previous | i == nextOne))
                {
                    currentPoint[0] = points[i].X;
                    currentPoint[1] = points[i].Y;
                    distance = (currentPoint[0] - points[mid].X) * (currentPoint[0] - points[mid].X) + (currentPoint[1] - points[mid].Y) * (currentPoint[1] - points[mid].Y);
                    distance = Math.Sqrt(distance);
                    double currentAngle;
                    if (distance == 0)
                        currentAngle = Helper.ToRad(90);
                    else
                        currentAngle = Math.Asin((points[mid].Y - currentPoint[1]) / distance);
                    // Example: mid (0, 0), previous (2, -2) and nextOne (2, 2) give the range -π/4
                    // to π/4. The point (1, 0.5) has asin(-0.5 / 1.118), about -0.46, so it is in
                    // the wedge; the line's X at its Y is 2, not left of 1, so it counts as
                    // inside.
                    if (currentAngle <= angleMainMax & currentAngle >= angleMainMin)
                    {
                        // Finds the X of line previous–nextOne at the point's Y and accepts the
                        // point when that X is not left of it.
                        if (points[previous].Y != points[nextOne].Y)
                        {
                            double currentMin = currentPoint[1] - points[nextOne].Y;
                            if (points[nextOne].X + currentMin * (points[previous].X - points[nextOne].X) / (points[previous].Y - points[nextOne].Y) >= currentPoint[0])
                            {
                                result = i;
                            }
                        }
                        else
                        {
                            // With previous and nextOne at the same Y, only checks that the
                            // point's X lies strictly between theirs, in either order.
                            if (currentPoint[0] > points[nextOne].X & currentPoint[0] < points[previous].X)
                            {
                                result = i;
                            }

                            if (currentPoint[0] < points[nextOne].X & currentPoint[0] > points[previous].X)
                            {
                                result = i;
                            }
                        }
                    }
                }
            }
            return result;

        }
    }
}
