/*
 * Lists two edge kinds for detection: default and centre line.
 */
namespace BellaFen.Algebra
{
    public enum DetectionEdgeType
    {
        Default,
        CenterLine,
    }
}
