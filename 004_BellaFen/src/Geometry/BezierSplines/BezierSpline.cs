/*
 * Turns a list of 2D points into a smooth polyline by sampling a uniform B-spline. The constructor
 * pads the points into a control array c and builds integer knots 0, 1, 2 and so on. It then has
 * BSplineToPoints sample each knot span, and BSplineToPoints evaluates every sample through
 * DeBoor. @switch true repeats the end points so the curve starts and ends on them, while false
 * wraps the first points around so the curve closes; a degree of 1 or less skips all of this and
 * keeps the given list as Points.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.BezierSplines
{
    public class BezierSpline
    {
        /// <summary>
        /// Evaluates the spline at parameter distance inside knot span index with de Boor's
        /// recurrence, once for X and once for Y, reusing the scratch array z. It reads
        /// coefficients index-degree+1 through index+1 and knots index-degree+1 through
        /// index+degree, so the caller must keep both in range; each coordinate is cast to float at
        /// the end.
        /// </summary>
        private static PointF DeBoor(int degree, ref PointF[] coefficients, ref double[] knots, double distance, int index)
        {
            int j, k;
            double alpha, alpha1;
            PointF resultPoint = new PointF();
            double[] z = new double[(index + 1) + 1];
            for (j = index - degree + 1; j <= (index + 1); j++)
                z[j] = coefficients[j].X;
            for (k = 1; k <= degree; k++)
            {
                // j runs downward so z[j - 1] still holds the previous level when z[j] is blended.
                // With the constructor's integer knots the denominator is degree-k+1, e.g. 2 for
                // degree 2 and k 1.
                for (j = index + 1; j >= (index - degree + k + 1); j += -1)
                {
                    alpha = (knots[j + degree - k] - distance) / (knots[j + degree - k] - knots[j - 1]);
                    alpha1 = 1 - alpha;
                    z[j] = alpha * z[j - 1] + alpha1 * z[j];
                }
            }
            resultPoint.X = (float)z[index + 1];
            for (j = index - degree + 1; j <= (index + 1); j++)
                z[j] = coefficients[j].Y;
            for (k = 1; k <= degree; k++)
            {
                for (j = index + 1; j >= (index - degree + k + 1); j += -1)
                {
                    alpha = (knots[j + degree - k] - distance) / (knots[j + degree - k] - knots[j - 1]);
                    alpha1 = 1 - alpha;
                    z[j] = alpha * z[j - 1] + alpha1 * z[j];
                }
            }
            resultPoint.Y = (float)z[index + 1];
            return resultPoint;
        }
        /// <summary>
        /// Samples each span i from degree-1 to parameterL-1 whose knots differ, at dense+1 evenly
        /// spaced parameters from knot[i] to knot[i+1] inclusive, so a span's last sample repeats
        /// the next span's first. Samples are written in order into points with no bound check, and
        /// numberOfPoints reports how many were written.
        /// </summary>
        private static void BSplineToPoints(int degree, int parameterL, ref PointF[] coefficients, ref double[] knot, int dense, ref PointF[] points, out int numberOfPoints)
        {
            int i, j;
            double step, distance;
            numberOfPoints = 0;
            for (i = degree - 1; i <= (parameterL - 1); i++)
            {
                if (knot[i + 1] > knot[i])
                {
                    step = ((knot[i + 1] - knot[i]) / (dense));
                    distance = knot[i];
                    for (j = 0; j <= dense; j++)
                    {
                        points[numberOfPoints] = DeBoor(degree, ref coefficients, ref knot, distance, i);
                        numberOfPoints = numberOfPoints + 1;
                        distance = distance + step;
                    }
                }
            }
        }

        /// <summary>
        /// Filled with the sampled curve when degree is above 1; otherwise replaced by the caller's
        /// own list.
        /// </summary>
        public List<Vector2D> Points { get; } = new List<Vector2D>();

        public BezierSpline(int degree, List<Vector2D> points, bool @switch = false)
        {
            if (degree > 1)

            {
                // Each input point takes three slots: X, 0, Y when @switch is true, else 0, X, Y.
                // Every later read picks X from the matching slot, so the two layouts must stay in
                // step; GetUpperBound(0) below is 3 × count − 1.
                var a = new double[points.Count * 3];
                double[] q = null;
                for (int i = 0; i <= points.Count - 1; i++)
                {
                    if (@switch)
                    {
                        a[i * 3] = points[i].X;
                        a[i * 3 + 1] = 0;
                        a[i * 3 + 2] = points[i].Y;
                    }
                    else
                    {
                        a[i * 3] = 0;
                        a[i * 3 + 1] = points[i].X;
                        a[i * 3 + 2] = points[i].Y;

                    }
                }
                int i1 = 0;
                const int maxint = 20;
                // c starts with 21 slots, but each Array.Resize below sets its length to i1 + 1,
                // so it ends exactly as long as the control points written. maxint + 1 is also the
                // step count per span, giving 22 samples each.
                var c = new PointF[maxint + 1];
                // Degree 2 adds one copy of the first point in front and degree 3 adds two, so the
                // curve reaches the end point; with @switch false one copy of the last point goes
                // in front instead, for either degree, so the closed curve wraps around.
                switch (degree)
                {
                    case 2:
                        if (@switch)
                        {
                            c[i1].X = (float)a[0];
                            c[i1].Y = (float)a[2];
                        }
                        else
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 1];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];

                        }
                        i1 = i1 + 1;
                        break;
                    case 3:
                        if (@switch)
                        {
                            c[i1].X = (float)a[0];
                            c[i1].Y = (float)a[2];
                        }
                        else
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 1];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];

                        }
                        if (@switch)
                        {
                            i1 = i1 + 1;
                            c[i1].X = (float)a[0];
                            c[i1].Y = (float)a[2];
                        }
                        else
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 1];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];

                        }
                        i1 = i1 + 1;
                        break;
                }
                for (int i = 0; i <= a.GetUpperBound(0) - 2; i += 3)
                {
                    Array.Resize(ref c, i1 + 1);
                    if (@switch)
                    {
                        c[i1].X = (float)a[i];
                        c[i1].Y = (float)a[i + 2];
                    }
                    else
                    {
                        c[i1].X = (float)a[i + 1];
                        c[i1].Y = (float)a[i + 2];
                    }
                    i1 = i1 + 1;
                }
                // Back padding: with @switch true, degree 2 adds two and degree 3 four copies of
                // the last point, whose X sits at GetUpperBound(0) − 2. With @switch false it
                // appends points 0 and 1, plus point 2 for degree 3, from slots 1–2, 4–5 and 7–8,
                // so closed curves need at least two points for degree 2 and three for degree 3.
                // Other degrees get no padding at either end.
                switch (degree)
                {
                    case 2:
                        Array.Resize(ref c, i1 + 1);
                        if (@switch)
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 2];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];
                        }
                        else
                        {
                            c[i1].X = (float)a[1];
                            c[i1].Y = (float)a[2];
                        }
                        i1 = i1 + 1;
                        Array.Resize(ref c, i1 + 1);
                        if (@switch)
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 2];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];
                        }
                        else
                        {
                            c[i1].X = (float)a[4];
                            c[i1].Y = (float)a[5];
                        }
                        i1 = i1 + 1;
                        // Leaves i1 on the last written index, one less than the control point
                        // count; the knot array size and span range below depend on that.
                        i1 = i1 - 1;
                        break;
                    case 3:
                        Array.Resize(ref c, i1 + 1);
                        if (@switch)
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 2];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];
                        }
                        else
                        {
                            c[i1].X = (float)a[1];
                            c[i1].Y = (float)a[2];
                        }
                        i1 = i1 + 1;
                        Array.Resize(ref c, i1 + 1);
                        if (@switch)
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 2];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];
                        }
                        else
                        {
                            c[i1].X = (float)a[4];
                            c[i1].Y = (float)a[5];
                        }
                        i1 = i1 + 1;
                        Array.Resize(ref c, i1 + 1);
                        if (@switch)
                        {
                            c[i1].X = (float)a[a.GetUpperBound(0) - 2];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];
                            i1 = i1 + 1;
                            Array.Resize(ref c, i1 + 1);
                            c[i1].X = (float)a[a.GetUpperBound(0) - 2];
                            c[i1].Y = (float)a[a.GetUpperBound(0)];
                        }
                        else
                        {
                            c[i1].X = (float)a[7];
                            c[i1].Y = (float)a[8];
                        }
                        i1 = i1 + 1;
                        i1 = i1 - 1;
                        break;
                }
                const int maxint2 = 100000;
                // e holds at most 100001 samples; at 22 per span, more than 4545 spans would write
                // past its end.
                var e = new PointF[maxint2 + 1];
                // One knot per integer 0 through i1 + degree. Example: four points, degree 2,
                // @switch true give p0, p0, p1, p2, p3, p3, p3, so i1 is 6 and the knots run 0 to
                // 8. Passing i1 − 1 as parameterL then samples spans 1 to 4, 22 points each, 88 in
                // all.
                var knots = new double[i1 + degree + 1];
                for (int h = 0; h <= knots.GetUpperBound(0); h++)
                    knots[h] = h;
                BSplineToPoints(degree, i1 - 1, ref c, ref knots, maxint + 1, ref e, out int j);
                // Each sample becomes a triple X, Y, 0 in q, which is resized by three slots per
                // sample; both @switch branches store the same layout.
                for (int k = 0; k <= j - 1; k++)
                {
                    if (k == 0)
                        q = new double[3];
                    else
                        Array.Resize(ref q, 2 + k * 3 + 1);
                    if (@switch)
                    {
                        q[q.GetUpperBound(0) - 2] = e[k].X;
                        q[q.GetUpperBound(0) - 1] = e[k].Y;
                        q[q.GetUpperBound(0)] = 0;
                    }
                    else
                    {
                        q[q.GetUpperBound(0) - 2] = e[k].X;
                        q[q.GetUpperBound(0) - 1] = e[k].Y;
                        q[q.GetUpperBound(0)] = 0;
                    }
                }
                Points.Clear();
                // q stays null when no span was sampled, leaving Points empty.
                if (q == null)
                    return;
                // Only the first two values of each triple are read back, so Points keeps every
                // sample in order, including the repeated point where two spans meet.
                for (int h = 0; h <= q.Length / 3 - 1; h++)
                {
                    Points.Add(new Vector2D(q[h * 3], q[h * 3 + 1]));
                }
                return;
            }
            // Stores the caller's list itself, so later changes to that list show through Points.
            Points = points;
        }
    }
}
