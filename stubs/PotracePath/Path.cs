// Stand-in for the path of the Potrace bitmap-tracing algorithm (Peter Selinger), the core that
// Tracer hands each traced outline to. Only the members Tracer calls. It does not fit curves: the
// outline's corners become straight Corner segments, as Potrace would give with alphaMax 0.
using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Polygons.Tracer
{
    public class Path
    {
        private readonly List<Vector2D> _corners = new List<Vector2D>();

        public List<Vector2I> Points { get; } = new List<Vector2I>();
        public int Length { get; set; }
        public int MinX { get; set; } = int.MaxValue;
        public int MaxX { get; set; } = int.MinValue;
        public int MinY { get; set; } = int.MaxValue;
        public int MaxY { get; set; } = int.MinValue;
        public int Area { get; set; }
        public string Sign { get; set; }
        public Segment[] Curve { get; private set; } = new Segment[0];

        public Path(double alphaMax, double optimizationTolerance)
        {
        }

        /// <summary>
        /// The straight-segment stand-in needs neither the sums nor the longest straight runs.
        /// </summary>
        public void CalcSums()
        {
        }

        public void CalcLon()
        {
        }

        /// <summary>
        /// Keeps the outline points where the walking direction turns.
        /// </summary>
        public void BestPolygon()
        {
            _corners.Clear();
            for (var i = 0; i < Length; i++)
            {
                var previous = Points[(i + Length - 1) % Length];
                var point = Points[i];
                var next = Points[(i + 1) % Length];
                if ((point.X - previous.X) * (next.Y - point.Y) != (point.Y - previous.Y) * (next.X - point.X))
                {
                    _corners.Add(new Vector2D(point.X, point.Y));
                }
            }
        }

        /// <summary>
        /// Makes one Corner segment per corner: through the corner to the middle of the next side.
        /// </summary>
        public void AdjustVertices()
        {
            Curve = new Segment[_corners.Count];
            for (var i = 0; i < _corners.Count; i++)
            {
                var corner = _corners[i];
                var middle = (corner + _corners[(i + 1) % _corners.Count]) / 2;
                Curve[i] = new Segment(CurveTag.Corner, corner, 0, 0, 0, default, corner, middle);
            }
        }

        /// <summary>
        /// Straight segments stay as they are.
        /// </summary>
        public void Smooth()
        {
        }

        public void Optimize()
        {
        }
    }
}
