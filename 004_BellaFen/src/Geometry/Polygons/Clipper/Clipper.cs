/*
 * Defines polygon clipping options: the boolean operation, subject or clip input, fill rule, and
 * join and end styles. Direction and EdgeSide have no access modifier, so they stay internal.
 */
namespace BellaFen.Geometry.Polygons.Clipper
{
    enum Direction { dRightToLeft, dLeftToRight }

    enum EdgeSide { esLeft, esRight }

    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
    public enum PolyType { ptSubject, ptClip };

    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };

    public enum JoinType { jtSquare, jtRound, jtMiter };
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };
}
