/*
 * Two-dimensional geometry helpers on integer Cell points and double Vector22 vectors: orientation
 * and dot tests, line intersection with or without rounding, segment crossing, closest point on a
 * segment, and point-in-polygon classification. Orientation is the shared primitive that
 * SegmentsIntersect and PointInPolygon build on. RoundToLong returns long.MaxValue as an
 * out-of-range sentinel, and TrySegmentIntersection checks its result for that sentinel.
 */
using System;
using System.Runtime.CompilerServices;

internal static class Geometry
{
    private static readonly string message = "The value is out of the supported range.";

    /// <summary>
    /// The bounds are inclusive, so -8 and 8 pass and 9 throws a plain Exception.
    /// </summary>
    internal static void ValidateRange(int number)
    {
        if (number < -8 || number > 8)
            throw new Exception(message);
    }

    internal static bool IsNearZero(double d)
    {
        return Math.Abs(d) <= 0.000000000001;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Orientation(Cell a, Cell b, Cell c)
    {
        return (double)(b.X - a.X) * (c.Y - b.Y) - (double)(b.Y - a.Y) * (double)(c.X - b.X);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double DotProduct(Cell a, Cell b, Cell c)
    {
        return (double)(b.X - a.X) * (c.X - b.X) + (double)(b.Y - a.Y) * (double)(c.Y - b.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross(Vector22 a, Vector22 b)
    {
        return a.Y * b.X - b.Y * a.X;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Dot(Vector22 a, Vector22 b)
    {
        return a.X * b.X + a.Y * b.Y;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long RoundToLong(double value)
    {
        // Values at or beyond ±2.305843009213694e+18 return long.MaxValue as a sentinel instead of
        // casting.
        if (value >= 2.305843009213694e+18 || value <= -2.305843009213694e+18)
        {
            return long.MaxValue;
        }
        return (long)Math.Round(value);
    }

    /// <summary>
    /// 获得两线段所在直线的交点，交点取整
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TrySegmentIntersection(Cell p1, Cell p2, Cell p3, Cell p4, out Cell p)
    {
        double dy1 = p2.Y - p1.Y;
        double dx1 = p2.X - p1.X;
        double dy2 = p4.Y - p3.Y;
        double dx2 = p4.X - p3.X;
        double denominator = dy1 * dx2 - dy2 * dx1;
        if (denominator == 0d)
        {
            p = default(Cell);
            return false;
        }
        double c1 = dx1 * p1.Y - dy1 * p1.X;
        double c2 = dx2 * p3.Y - dy2 * p3.X;
        p = new Cell(RoundToLong((dx1 * c2 - dx2 * c1) / denominator), RoundToLong((dy1 * c2 - dy2 * c1) / denominator));
        // Fails when either rounded coordinate hit the RoundToLong sentinel.
        return p.X != long.MaxValue && p.Y != long.MaxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TryLineIntersection(Cell p1, Cell p2, Cell p3, Cell p4, out Vector22 p)
    {
        double dy1 = p2.Y - p1.Y;
        double dx1 = p2.X - p1.X;
        double dy2 = p4.Y - p3.Y;
        double dx2 = p4.X - p3.X;
        double c1 = dy1 * p1.X - dx1 * p1.Y;
        double c2 = dy2 * p3.X - dx2 * p3.Y;
        double denominator = dy1 * dx2 - dy2 * dx1;
        if (denominator == 0d)
        {
            p = default(Vector22);
            return false;
        }
        p = new Vector22((dx2 * c1 - dx1 * c2) / denominator, (dy2 * c1 - dy1 * c2) / denominator);
        return true;
    }

    internal static bool SegmentsIntersect(Cell p1, Cell p2, Cell p3, Cell p4, bool inclusive)
    {
        // Inclusive mode accepts touching: each segment's endpoints may lie on the other's line
        // but not strictly on one side of it.
        if (inclusive)
        {
            double d1 = Orientation(p1, p3, p4);
            double d2 = Orientation(p2, p3, p4);
            if (d1 * d2 > 0d)
            {
                return false;
            }
            double d3 = Orientation(p3, p1, p2);
            double d4 = Orientation(p4, p1, p2);
            if (d3 * d4 > 0d)
            {
                return false;
            }
            // When all four orientations are zero, the segments are collinear and the result is
            // false, whether or not they overlap.
            return d1 != 0d || d2 != 0d || d3 != 0d || d4 != 0d;
        }
        // Exclusive mode needs a strict crossing, so any endpoint on the other segment's line
        // gives false.
        return Orientation(p1, p3, p4) * Orientation(p2, p3, p4) < 0d && Orientation(p3, p1, p2) * Orientation(p4, p1, p2) < 0d;
    }

    /// <summary>
    /// 线段上距离点最近的点
    /// </summary>
    public static Cell ClosestPointOnSegment(Cell p, Cell l, Cell lend)
    {
        if (l.X == lend.X && l.Y == lend.Y)
        {
            return l; // 线段退化成点
        }
        double dx = lend.X - l.X;
        double dy = lend.Y - l.Y;
        // t is the projection parameter along l to lend. For p=(5,5), l=(0,0), lend=(10,0):
        // t=50/100=0.5, so the result is (5,0).
        double t = ((p.X - l.X) * dx + (p.Y - l.Y) * dy) / (dx * dx + dy * dy);
        if (t < 0d)
        {
            t = 0d;
        }
        else if (t > 1d)
        {
            t = 1d;
        }
        // Math.Round uses its default midpoint rounding, so a projection of exactly 2.5 becomes 2.
        return new Cell(l.X + Math.Round(t * dx), l.Y + Math.Round(t * dy));
    }

    public static PointLocation PointInPolygon(Cell pt, Line2 polygon)
    {
        // Classifies pt by counting how often the polygon's edges cross a horizontal ray toward
        // smaller X, tracking whether each vertex lies at a smaller Y (isAbove) or a larger Y than
        // pt; an odd count means Inside.
        int count = polygon.Count;
        int start = 0;
        if (count < 3)
        {
            return PointLocation.Outside;
        }
        // The scan must begin at a vertex strictly off pt's horizontal line, so vertices at pt.Y
        // are skipped; if every vertex is on that line, the result is Outside.
        while (start < count && polygon[start].Y == pt.Y)
        {
            start++;
        }
        if (start == count)
        {
            return PointLocation.Outside;
        }
        bool isAbove = polygon[start].Y < pt.Y;
        bool startingAbove = isAbove;
        int inside = 0;
        int i = start + 1;
        int end = count;
        Cell curr, prev;
        double d;
        while (true)
        {
            // After reaching end with a nonzero start, the scan continues from index 0 so the
            // vertices before the starting one are also visited.
            if (i == end)
            {
                if (end == 0 || start == 0)
                {
                    break;
                }
                end = start;
                i = 0;
            }
            if (isAbove)
            {
                while (i < end && polygon[i].Y < pt.Y)
                {
                    i++;
                }
            }
            else
            {
                while (i < end && polygon[i].Y > pt.Y)
                {
                    i++;
                }
            }
            if (i == end)
            {
                continue;
            }
            curr = polygon[i];
            // At index 0 the previous vertex is the last one, closing the ring.
            prev = i > 0 ? polygon[i - 1] : polygon[count - 1];
            if (curr.Y == pt.Y)
            {
                // pt is on the boundary when it coincides with curr, or when the edge is
                // horizontal at pt.Y and pt.X falls between prev.X and curr.X.
                if (curr.X == pt.X || (curr.Y == prev.Y && ((pt.X < prev.X) != (pt.X < curr.X))))
                {
                    return PointLocation.OnBoundary;
                }
                i++;
                if (i == start)
                {
                    break;
                }
                continue;
            }
            // Edges lying wholly at larger X than pt cannot cross the ray; edges wholly at smaller
            // X always do.
            if (pt.X >= curr.X || pt.X >= prev.X)
            {
                if (pt.X > prev.X && pt.X > curr.X)
                {
                    inside = 1 - inside;
                }
                else
                {
                    // For an edge that straddles pt.X, the orientation sign shows which side pt is
                    // on, and zero puts pt on the edge itself.
                    d = Orientation(prev, curr, pt);
                    if (d == 0d)
                    {
                        return PointLocation.OnBoundary;
                    }
                    if ((d < 0d) == isAbove)
                    {
                        inside = 1 - inside;
                    }
                }
            }
            isAbove = !isAbove;
            i++;
        }
        // When the loop ends on the other side from where it started, the last edge still crosses
        // pt's line and is tested here.
        if (isAbove != startingAbove)
        {
            if (i == count)
            {
                i = 0;
            }
            if (i == 0)
            {
                d = Orientation(polygon[count - 1], polygon[0], pt);
            }
            else
            {
                d = Orientation(polygon[i - 1], polygon[i], pt);
            }
            if (d == 0d)
            {
                return PointLocation.OnBoundary;
            }
            if ((d < 0d) == isAbove)
            {
                inside = 1 - inside;
            }
        }
        if (inside == 0)
        {
            return PointLocation.Outside;
        }
        return PointLocation.Inside;
    }
}
