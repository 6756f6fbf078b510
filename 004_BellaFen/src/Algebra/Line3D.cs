/*
 * Models a line through two copied 3D endpoints and answers closest-point questions: the shortest
 * segment between two lines, the projection of a point onto the line, and a three-point
 * collinearity test. The vertex constructor also fills coefficients of the XY line a·x + b·y + c =
 * 0, ignoring Z.
 */
using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// phép toán đại số liên quan. Dùng để nội suy, tìm giao điểm...
    /// </summary>
    public class Line3D
    {
        private Vector3D _startVertex;
        private Vector3D _endVertex;
        /// <summary>
        /// Coefficients a, b, c of a·x + b·y + c = 0 in the XY plane.
        /// </summary>
        public double Equa;
        public double Equb;
        public double Equc;
        public double Equd;

        public Vector3D StartVertex
        {
            get => this._startVertex;
            set => this._startVertex = new Vector3D(value.X, value.Y, value.Z);
        }

        public Vector3D EndVertex
        {
            get => this._endVertex;
            set => this._endVertex = new Vector3D(value.X, value.Y, value.Z);
        }

        public Line3D(Vector3D startVertex, Vector3D endVertex)
        {
            this._startVertex = new Vector3D(startVertex.X, startVertex.Y, startVertex.Z);
            this._endVertex = new Vector3D(endVertex.X, endVertex.Y, endVertex.Z);
            // From (0,0) to (2,1): a = -1, b = 2, c = 0, and both points satisfy -x + 2y = 0.
            this.Equa = this._startVertex.Y - endVertex.Y;
            this.Equb = endVertex.X - this._startVertex.X;
            this.Equc = this._startVertex.X * endVertex.Y - endVertex.X * this._startVertex.Y;
        }

        /// <summary>
        /// Returns the segment joining the closest points of the two lines, which are not clamped
        /// to their endpoints, running from this line to line2. Returns null if either segment is
        /// under 1e-5 long or the lines are near parallel (denominator |d|²|o|² − (o·d)² under
        /// 1e-5).
        /// </summary>
        public Line3D Intersect(Line3D line2)
        {
            Vector3D otherStart = line2.StartVertex;
            Vector3D otherEnd = line2.EndVertex;
            Vector3D startOffset = this.StartVertex - otherStart;
            Vector3D otherDirection = otherEnd - otherStart;
            if (otherDirection.Magnitude < 1E-05)
                return null;
            Vector3D direction = this.EndVertex - this.StartVertex;
            if (direction.Magnitude < 1E-05)
                return null;
            double offsetDotOther = startOffset.X * otherDirection.X + startOffset.Y * otherDirection.Y + startOffset.Z * otherDirection.Z;
            double otherDotDirection = otherDirection.X * direction.X + otherDirection.Y * direction.Y + otherDirection.Z * direction.Z;
            double offsetDotDirection = startOffset.X * direction.X + startOffset.Y * direction.Y + startOffset.Z * direction.Z;
            double otherLengthSq = otherDirection.X * otherDirection.X + otherDirection.Y * otherDirection.Y + otherDirection.Z * otherDirection.Z;
            double denominator = (direction.X * direction.X + direction.Y * direction.Y + direction.Z * direction.Z) * otherLengthSq - otherDotDirection * otherDotDirection;
            if (Math.Abs(denominator) < 1E-05)
                return null;
            // Example: (0,0,0)→(1,0,0) against (0,1,1)→(0,2,1) gives denominator 1, thisParam 0,
            // otherParam -1, so the segment (0,0,0)→(0,0,1).
            double thisParam = (offsetDotOther * otherDotDirection - offsetDotDirection * otherLengthSq) / denominator;
            double otherParam = (offsetDotOther + otherDotDirection * thisParam) / otherLengthSq;
            return new Line3D(new Vector3D(this.StartVertex.X + thisParam * direction.X, this.StartVertex.Y + thisParam * direction.Y, this.StartVertex.Z + thisParam * direction.Z), new Vector3D(otherStart.X + otherParam * otherDirection.X, otherStart.Y + otherParam * otherDirection.Y, otherStart.Z + otherParam * otherDirection.Z));
        }

        public Line3D(double eQua, double eQub, double eQuc)
        {
            this.Equa = eQua;
            this.Equb = eQub;
            this.Equc = eQuc;
        }

        /// <summary>
        /// Coincident pairs count as collinear. Otherwise the squared length of (v2 − v1) × (v3 −
        /// v1) must be under 1e-4, a tolerance that scales with distance: (0,0,0), (1,0,0),
        /// (2,0.001,0) squares to 1e-6 and passes.
        /// </summary>
        public static bool Collinear(Vector3D v1, Vector3D v2, Vector3D v3)
        {
            if (v1.Equals(v2) || v2.Equals(v3) || v1.Equals(v3))
                return true;
            double x1 = v2.X - v1.X;
            double y1 = v2.Y - v1.Y;
            double z1 = v2.Z - v1.Z;
            double x2 = v3.X - v1.X;
            double y2 = v3.Y - v1.Y;
            double z2 = v3.Z - v1.Z;
            double crossX = y1 * z2 - y2 * z1;
            double crossY = x2 * z1 - x1 * z2;
            double crossZ = x1 * y2 - x2 * y1;
            return Math.Abs(crossX * crossX + crossY * crossY + crossZ * crossZ) < 0.0001;
        }

        /// <summary>
        /// Projection onto the infinite line, not clamped to the segment: for (0,0,0)→(1,0,0),
        /// point (3,2,0) maps to (3,0,0).
        /// </summary>
        public Vector3D ClosestPointOnLine(Vector3D point)
        {
            Vector3D v = (this.EndVertex - this.StartVertex).Normalized;
            return this.StartVertex + v * Vector3D.Dot(point - this.StartVertex, v);
        }
    }
}
