/*
 * A projected triangle edge is cut into equal pieces of about 0.0015, each with a hidden flag.
 * IntersectWithTriangle sets a piece's flag when both of its ends fall strictly inside a covering
 * triangle, and a flag once set is never cleared. Lines then merges runs of visible pieces into
 * VhlLine segments and marks the whole block Hidden when none survive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;


namespace BellaFen.Geometry.Projections
{
    public class VhlLineBlock
    {
        public readonly Vector2D StartPoint;
        public readonly Vector2D EndPoint;
        public readonly int LineThickness;
        /// <summary>
        /// Step from one piece boundary to the next; piece i spans StartPoint + i·_vector to
        /// StartPoint + (i+1)·_vector.
        /// </summary>
        private readonly Vector2D _vector;
        public string Name;

        /// <summary>
        /// One flag per piece; true means that piece is covered.
        /// </summary>
        private readonly List<bool> _hiddenLines;
        public bool Hidden;

        public static double Dot(Vector2D lhs, Vector2D rhs)
        {
            return lhs.X * rhs.X + lhs.Y * rhs.Y;
        }

        /// <summary>
        /// Barycentric test with u along a→c and v along a→b. The 0.001 margins make points on or
        /// near the border count as outside, so an edge lying on a triangle's side is not hidden by
        /// that triangle.
        /// </summary>
        private static bool PointInTriangle(Vector2D p, Vector2D a, Vector2D b, Vector2D c)
        {
            Vector2D v0 = c - a;
            Vector2D v1 = b - a;
            Vector2D v2 = p - a;

            double dot00 = Dot(v0, v0);
            double dot01 = Dot(v0, v1);
            double dot02 = Dot(v0, v2);
            double dot11 = Dot(v1, v1);
            double dot12 = Dot(v1, v2);

            double invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
            double u = (dot11 * dot02 - dot01 * dot12) * invDenom;
            double v  = (dot00 * dot12 - dot01 * dot02) * invDenom;
            
            return (u >= 0.001 && v >= 0.001 && (u + v < 0.999));
        }

        public void IntersectWithTriangle(Vector2D point0, Vector2D point1, Vector2D point2)
        {
            if (Hidden)
                return;
            // Quick reject: the block and the triangle are compared by their axis-aligned boxes,
            // doubled centers against summed widths. For a segment spanning x 0..2 and a triangle
            // spanning 3..5, |0+2−3−5| = 6 is not below 2+2 = 4, so nothing is tested. Boxes that
            // only touch are also skipped.
            double tLeft = Math.Min(point0.X, Math.Min(point1.X, point2.X));
            double tDown = Math.Min(point0.Y, Math.Min(point1.Y, point2.Y));
            double tRight = Math.Max(point0.X, Math.Max(point1.X, point2.X));
            double tUp = Math.Max(point0.Y, Math.Max(point1.Y, point2.Y));
            if (!(Math.Abs(StartPoint.X + EndPoint.X - tLeft - tRight) <
                 Math.Abs(EndPoint.X - StartPoint.X) + (tRight - tLeft) &&
                 Math.Abs(StartPoint.Y + EndPoint.Y - tDown - tUp) <
                 Math.Abs(EndPoint.Y - StartPoint.Y) + (tUp - tDown)))
                return;
            
            // Pieces already hidden are left as they are; a piece is hidden only when both of its
            // ends are inside.
            for (int i = 0; i < _hiddenLines.Count; i++)
            {
                if (!_hiddenLines[i])
                {
                    bool endPointIn = PointInTriangle(StartPoint + i * _vector, point0, point1, point2);
                    bool startPointIn = PointInTriangle(StartPoint + (i+1) * _vector, point0, point1, point2);
                    if (startPointIn && endPointIn)
                    {
                        _hiddenLines[i] = true;
                    }
                }
            }
        }

        /// <summary>
        /// The piece count is the length divided by 0.0015, rounded down. A length of 0.01 gives 6
        /// pieces of about 0.00167. An edge shorter than 0.0015 gets no pieces, so its first Lines
        /// call returns nothing and sets Hidden.
        /// </summary>
        public VhlLineBlock(Vector2D startPoint, Vector2D endPoint, int lineThickness, string name)
        {
            Name = name;
            StartPoint = startPoint;
            EndPoint = endPoint;
            LineThickness = lineThickness;
            _hiddenLines = new List<bool>();
            const double segmentLength = 0.0015f;
            int linesInBlock = (int)((endPoint - startPoint).Magnitude / segmentLength);
            _vector = (endPoint - startPoint) / linesInBlock;
            for (int i = 0; i < linesInBlock; i++)
            {
                _hiddenLines.Add(false);
            }
        }

        /// <summary>
        /// Walks the pieces and opens a run at the first visible one. The run closes at the start
        /// of the next hidden piece, or at the far end of the last piece when that piece is
        /// visible. With 6 pieces of about 0.00167 and flags [F,F,T,F,F,F], the run 0..2 measures
        /// about 0.0033 and is dropped, while the run 3..6 measures about 0.005 and is kept.
        /// </summary>
        public List<VhlLine> Lines()
        {
            if (Hidden)
                return new List<VhlLine>();
            List<VhlLine> lines = new List<VhlLine>();
            Vector2D lastPoint = default;
            Vector2D thisPoint = default;
            bool cont1 = false;
            bool cont2 = false;
            
            for (int i = 0; i < _hiddenLines.Count; i++)
            {
                Vector2D tPoint1 = StartPoint + i * _vector;
                Vector2D tPoint2 = StartPoint + (i+1) * _vector;
                if (!cont1 && !_hiddenLines[i])
                {
                    lastPoint = tPoint1;
                    cont1 = true;
                }
                if (i == (_hiddenLines.Count - 1) && !_hiddenLines[i])
                {
                    thisPoint = tPoint2;
                    cont2 = true;
                }

                if (_hiddenLines[i])
                {
                    if (cont1)
                    {
                        thisPoint = tPoint1;
                        cont2 = true;    
                    }
                }

                if (cont1)
                {
                    if (cont2)
                    {
                        // Runs of 0.0034 or less, roughly two pieces, are discarded as too short
                        // to draw.
                        if ((thisPoint - lastPoint).Magnitude > 0.0034)
                            lines.Add(new VhlLine{StartPoint = lastPoint, EndPoint = thisPoint, LineThickness = LineThickness});
                        cont1 = false;
                        cont2 = false;
                    }
                }
                
            }

            // Hidden makes later IntersectWithTriangle and Lines calls return at once.
            if (lines.Count == 0)
                Hidden = true;
            
            return lines;
        }
    }
}
