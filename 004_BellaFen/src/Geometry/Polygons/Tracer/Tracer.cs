/*
 * Traces the edges of marked regions in a bitmap into outline curves. A constructor marks each
 * pixel as set or clear in a bit array, either every pixel except one background value or only
 * pixels of one colour; SetColor can redo this marking from the stored bitmap. Trace works on a
 * copy of those bits: it repeatedly finds the next set pixel in row-major order and walks the
 * boundary around it with FindPath. XorPath then flips the enclosed pixels so the region is not
 * found again. Paths whose Area exceeds TurdSize go through the Path fitting steps, and their
 * Curve arrays replace CurveList.
 */
using System.Collections;
using System.Collections.Generic;
using BellaFen;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Polygons.Tracer
{
    /// <summary>
    /// These tag values are stored in Segment.Tag. They are static fields, not constants, so they
    /// can be reassigned at run time.
    /// </summary>
    public static class CurveTag
    {
        public static int Corner = 1;
        public static int CurveTo = 2;
    }

    /// <summary>
    /// Once built, a Segment cannot change: every field is readonly and is set only by the
    /// constructor.
    /// </summary>
    public struct Segment
    {
        public readonly int Tag;
        public readonly Vector2D Vertex;
        public readonly double Alpha;
        public readonly double Alpha0;
        public readonly double Beta;
        public readonly Vector2D C0;
        public readonly Vector2D C1;
        public readonly Vector2D C2;

        public Segment(int tag, Vector2D vertex, double alpha, double alpha0, double beta, Vector2D c0, Vector2D c1, Vector2D c2)
        {
            Tag = tag;
            Vertex = vertex;
            Alpha = alpha;
            Alpha0 = alpha0;
            Beta = beta;
            C0 = c0;
            C1 = c1;
            C2 = c2;
        }
    }

    public struct Sum
    {
        public double X;
        public double Y;
        public double Xy;
        public double X2;
        public double Y2;

        public Sum(double x, double y, double xy, double x2, double y2)
        {
            X = x;
            Y = y;
            Xy = xy;
            X2 = x2;
            Y2 = y2;
        }
    }

    /// <summary>
    /// One outline piece from A to B with two control points; Type records Linear or Cubic.
    /// </summary>
    public struct Spline
    {
        public CurveType Type;
        public Vector2D A;
        public Vector2D ControlPointA;
        public Vector2D ControlPointB;
        public Vector2D B;

        public Spline(CurveType type, Vector2D a, Vector2D controlPointA, Vector2D controlPointB, Vector2D b)
        {
            Type = type;
            A = a;
            B = b;
            ControlPointA = controlPointA;
            ControlPointB = controlPointB;
        }
    }

    public class Tracer
    {
        /// <summary>
        /// These settings are shared by every Tracer, so changing one affects all later Trace
        /// calls. CornerThreshold and CurveOptimizationTolerance go to each new Path, TurdSize is
        /// compared with Path.Area, and TurnPolicy settles ambiguous turns in FindPath.
        /// </summary>
        public static TurnPolicy TurnPolicy = TurnPolicy.Minority;
        public static double Threshold = 1d / 2;
        public static double CornerThreshold = 1;
        public static int TurdSize = 2;
        public static double CurveOptimizationTolerance = 0.2;
        public static bool OptimizeCurves = true;
        public static bool Smooth = true;

        /// <summary>
        /// Only the first constructor stores the bitmap, and SetColor needs it.
        /// </summary>
        private readonly uint[,] _bitmap;
        private readonly int _width;
        private readonly int _height;
        /// <summary>
        /// One bit per pixel in row-major order: pixel (x, y) is bit y * width + x, and true means
        /// the pixel belongs to the shape being traced.
        /// </summary>
        private readonly BitArray _data;

        /// <summary>
        /// Each Trace call replaces this list with a new one rather than appending to it.
        /// </summary>
        public List<Segment[]> CurveList = new List<Segment[]>();

        /// <summary>
        /// Dimension 0 of bitmap is the width (x) and dimension 1 the height (y). Every pixel whose
        /// value is not uint.MaxValue is marked as set.
        /// </summary>
        public Tracer(uint[,] bitmap)
        {
            int width = bitmap.GetLength(0);
            int height = bitmap.GetLength(1);
            uint w = uint.MaxValue;
            _data = new BitArray(width * height);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    _data[y * width + x] = !(bitmap[x, y] == w);
                }
            }

            _width = width;
            _height = height;
            _bitmap = bitmap;
        }

        /// <summary>
        /// Marks only pixels exactly equal to useColor. The bitmap is not stored, so SetColor
        /// throws on an instance built this way.
        /// </summary>
        public Tracer(uint[,] bitmap, uint useColor)
        {
            int width = bitmap.GetLength(0);
            int height = bitmap.GetLength(1);
            _data = new BitArray(width * height);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    _data[y * width + x] = bitmap[x, y] == useColor;
                }
            }

            _width = width;
            _height = height;
        }

        private static uint ToUint(UnityEngine.Color32 c)
        {
            // Packs alpha, red, green and blue into one value, with alpha in the top byte.
            long v = (c.a << 24) | (c.r << 16) | (c.g << 8) | c.b;
            return (uint)v & 0xffffffff;
        }

        /// <summary>
        /// Re-marks pixels from the stored bitmap. With a colour, only equal pixels are set; with
        /// null, every pixel except ToUint of Color32(255, 255, 255, 0) is set. Color32 takes r, g,
        /// b, a, so that value has alpha 0, a different background from the first constructor's
        /// uint.MaxValue.
        /// </summary>
        public void SetColor(uint? color)
        {
            var clear = ToUint(new UnityEngine.Color32(255, 255, 255, 0));
            if (_bitmap == null)
            {
                throw new System.NullReferenceException(
                    "Bitmap can not be null. Tracer(uint[,] bitmap) must be called first.");
            }

            int width = _bitmap.GetLength(0);
            int height = _bitmap.GetLength(1);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    _data[y * width + x] = color != null ? _bitmap[x, y] == color : !(_bitmap[x, y] == clear);
                }
            }
        }

        /// <summary>
        /// Used only by Copy; it leaves _bitmap null and every bit clear.
        /// </summary>
        private Tracer(int width, int height)
        {
            _width = width;
            _height = height;
            _data = new BitArray(Size);
        }

        private int Size => _width * _height;

        /// <summary>
        /// Anything outside the image reads as clear, so FindPath and Majority can probe past the
        /// borders without their own checks.
        /// </summary>
        private bool At(int x, int y)
        {
            return x >= 0 && x < _width && y >= 0 && y < _height && _data[_width * y + x];
        }

        /// <summary>
        /// Reverses y * width + x: with width 3, index 7 gives (1, 2).
        /// </summary>
        private Vector2I Index(int i)
        {
            int y = i / _width;
            return new Vector2I(i - y * _width, y);
        }

        /// <summary>
        /// Inverts one bit; unlike At, the write has no bounds check, so callers must pass an
        /// in-range pixel.
        /// </summary>
        private void Flip(int x, int y)
        {
            _data[_width * y + x] = !At(x, y);
        }

        private Tracer Copy()
        {
            var copy = new Tracer(_width, _height);
            for (int i = 0; i < Size; i++)
            {
                copy._data[i] = _data[i];
            }

            return copy;
        }

        /// <summary>
        /// Scans forward in row-major order from vector2I itself, inclusive, and returns the first
        /// set pixel. It returns false and leaves result untouched when no set pixel remains.
        /// </summary>
        private bool FindNext(Vector2I vector2I, ref Vector2I result)
        {
            int i = _width * vector2I.Y + vector2I.X;
            while (i < Size && !_data[i])
            {
                i++;
            }

            if (i >= Size)
            {
                return false;
            }

            result = Index(i);
            return true;
        }

        /// <summary>
        /// At each vertical step of the path, where Y changes between consecutive points, this
        /// flips pixels from that point's X up to MaxX on the upper of the two rows. Every row
        /// inside the outline is crossed an even number of times, so the flips cancel outside it
        /// and invert the enclosed pixels.
        /// </summary>
        private void XorPath(Path path)
        {
            int y = path.Points[0].Y;
            for (int i = 1; i < path.Length; i++)
            {
                if (path.Points[i].Y != y)
                {
                    int minY = y < path.Points[i].Y ? y : path.Points[i].Y;
                    int maxX = path.MaxX;
                    for (int j = path.Points[i].X; j < maxX; j++)
                    {
                        Flip(j, minY);
                    }

                    y = path.Points[i].Y;
                }
            }
        }

        /// <summary>
        /// Walks the border between set and clear pixels, starting at corner vector2I heading +Y
        /// and moving one unit per step, until it is back at the start. Points are pixel corners.
        /// The pixel tests read this instance, the working copy; only Sign reads source.
        /// </summary>
        private Path FindPath(Tracer source, Vector2I vector2I, double alphaMax, double optimizationTolerance)
        {
            var path = new Path(alphaMax, optimizationTolerance);
            int x = vector2I.X;
            int y = vector2I.Y;
            int dirX = 0;
            int dirY = 1;

            // Sign is "+" when the start pixel is set in the original image and "-" otherwise; the
            // Black and White policies read it.
            path.Sign = source.At(vector2I.X, vector2I.Y) ? "+" : "-";

            while (true)
            {
                path.Points.Add(new Vector2I(x, y));
                if (x > path.MaxX)
                {
                    path.MaxX = x;
                }

                if (x < path.MinX)
                {
                    path.MinX = x;
                }

                if (y > path.MaxY)
                {
                    path.MaxY = y;
                }

                if (y < path.MinY)
                {
                    path.MinY = y;
                }

                path.Length++;

                x += dirX;
                y += dirY;
                // Each step adds -x * dirY, a shoelace-style sum over vertical moves only, which
                // gives the signed enclosed area once the loop closes.
                path.Area -= x * dirY;

                if (x == vector2I.X && y == vector2I.Y)
                {
                    break;
                }

                // l and r are the two pixels just ahead of the corner, one on each side of the
                // direction of travel. Each offset is 0 or -1 because dirX + dirY is ±1, so the
                // division is exact. Heading (0, 1), l is pixel (x, y) and r is (x - 1, y).
                bool l = At(x + (dirX + dirY - 1) / 2, y + (dirY - dirX - 1) / 2);
                bool r = At(x + (dirX - dirY - 1) / 2, y + (dirY + dirX - 1) / 2);

                // r set with l clear is the ambiguous case, and TurnPolicy decides which way to
                // rotate.
                if (r && !l)
                {
                    if (TurnPolicy == TurnPolicy.Right || TurnPolicy == TurnPolicy.Black && path.Sign == "+" ||
                        TurnPolicy == TurnPolicy.White && path.Sign == "-" ||
                        TurnPolicy == TurnPolicy.Majority && Majority(x, y) ||
                        TurnPolicy == TurnPolicy.Minority && !Majority(x, y))
                    {
                        // Rotates (dirX, dirY) to (-dirY, dirX), so (0, 1) becomes (-1, 0).
                        int temp = dirX;
                        dirX = -dirY;
                        dirY = temp;
                    }
                    else
                    {
                        // Rotates the other way, (dirX, dirY) to (dirY, -dirX), so (0, 1) becomes
                        // (1, 0).
                        int temp = dirX;
                        dirX = dirY;
                        dirY = -temp;
                    }
                }
                else if (r)
                {
                    int temp = dirX;
                    dirX = -dirY;
                    dirY = temp;
                }
                else if (!l)
                {
                    int temp = dirX;
                    dirX = dirY;
                    dirY = -temp;
                }
            }

            return path;
        }

        /// <summary>
        /// Scores square rings around corner (x, y) at distances 1, 2 and 3 (i = 2 to 4), counting
        /// +1 per set pixel and -1 per clear one. The first ring with a non-zero total decides, and
        /// a tie on all three returns false. For i = 2 each of the four sides makes 3 probes, 12 in
        /// all.
        /// </summary>
        private bool Majority(int x, int y)
        {
            for (int i = 2; i < 5; i++)
            {
                int ct = 0;
                for (int a = -i + 1; a <= i - 1; a++)
                {
                    ct += At(x + a, y + i - 1) ? 1 : -1;
                    ct += At(x + i - 1, y + a - 1) ? 1 : -1;
                    ct += At(x + a - 1, y - i) ? 1 : -1;
                    ct += At(x - i, y + a) ? 1 : -1;
                }

                if (ct > 0)
                {
                    return true;
                }

                if (ct < 0)
                {
                    return false;
                }
            }

            return false;
        }

        public void Trace()
        {
            List<Segment[]> curveList = new List<Segment[]>();
            // Tracing runs on a copy so that XorPath can erase found regions while this instance
            // keeps the original bits for the Sign test and later calls.
            Tracer tracer = Copy();

            var lastPoint = new Vector2I(0, 0);

            // lastPoint is both the start and the result, so each search resumes at the last found
            // pixel instead of at row 0.
            while (tracer.FindNext(lastPoint, ref lastPoint))
            {
                Path path = tracer.FindPath(this, lastPoint, CornerThreshold, CurveOptimizationTolerance);
                // A region is erased even when it is too small to keep, so a speck is never found
                // a second time.
                tracer.XorPath(path);

                // The comparison is strict: with TurdSize 2, any Area of 2 or less is discarded.
                if (path.Area > TurdSize)
                {
                    // The fitting steps run in this order on the same Path, and the static flags
                    // can skip Smooth and Optimize.
                    path.CalcSums();
                    path.CalcLon();
                    path.BestPolygon();
                    path.AdjustVertices();

                    if (Smooth)
                    {
                        path.Smooth();
                    }

                    if (OptimizeCurves)
                    {
                        path.Optimize();
                    }

                    curveList.Add(path.Curve);
                }
            }
            // The list is assigned once at the end, so CurveList holds only the full result of a
            // finished Trace.
            CurveList = curveList;
        }
    }
}
