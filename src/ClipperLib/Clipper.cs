/*
 * Enumerations for ClipperLib polygon clipping and offsetting: which input a path is, the boolean
 * operation, the fill rule, and how offset paths join and end.
 */
namespace ClipperLib
{
    /// <summary>
    /// Subject paths are the ones clipped by the clip paths.
    /// </summary>
    public enum PolyType
    {
        ptSubject,
        ptClip
    }

    public enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    }

    public enum PolyFillType
    {
        pftEvenOdd,
        pftNonZero,
        pftPositive,
        pftNegative
    }

    internal enum Direction
    {
        dRightToLeft,
        dLeftToRight
    }

    internal enum EdgeSide
    {
        esLeft,
        esRight
    }

    public enum JoinType
    {
        jtSquare,
        jtRound,
        jtMiter
    }

    public enum EndType
    {
        etClosedPolygon,
        etClosedLine,
        etOpenButt,
        etOpenSquare,
        etOpenRound
    }
}
