/*
 * Splits a simple polygon into triangles by ear clipping and returns corner indices in groups of
 * three. Triangulate measures the signed area and keeps Points as either the input or, for a
 * negative area, a reversed copy. It then builds a circular node list holding each point with its
 * original index, and the private overload walks that ring cutting off ears. Points is shared with
 * the containment test and the iteration limit, so it is set before the walk.
 */
using System;
using System.Collections.Generic;

/// <summary>多边形耳切三角剖分</summary>
internal sealed class Triangulator
{
    /// <summary>多边形顶点</summary>
    public Double2[] Points;

    private LinkedNode _head;

    /// <summary>坐标上限</summary>
    public static float MaxCoordinate = 1e+10f;

    /// <summary>
    /// Both directions are normalized, so the 1e-5 tolerance does not scale with edge length.
    /// Strict mode needs a cross below -1e-5, while relaxed mode accepts anything below 1e-5, which
    /// includes near-collinear points. Coinciding points give false.
    /// </summary>
    private bool IsClockwiseTurn(Double2 a, Double2 b, Double2 c, bool relaxed)
    {
        if (c == a || b == a) return false;
        Double2 ab = b - a;
        Double2 ac = c - a;
        ab.Normalize();
        ac.Normalize();
        double cross = Double2.Cross(ab, ac);
        if (relaxed)
        {
            if (cross < 1e-05) return true;
        }
        else if (cross < -1e-05) return true;
        return false;
    }

    private bool IsInsideTriangle(Double2 a, Double2 b, Double2 c, Double2 point, bool relaxed)
    {
        // A point counts as inside unless an edge test reports a turn; relaxed mode reports more
        // turns, so points on or near an edge stop blocking an ear.
        if (IsClockwiseTurn(b, a, point, relaxed)) return false;
        if (IsClockwiseTurn(c, b, point, relaxed)) return false;
        if (IsClockwiseTurn(a, c, point, relaxed)) return false;
        return true;
    }

    private bool ContainsAnyPoint(Double2 a, Double2 b, Double2 c, bool relaxed)
    {
        foreach (Double2 point in Points)
        {
            // Comparison is by value, so any copy of a corner's coordinates is skipped, and every
            // input point is scanned, including ones already clipped.
            if (point != a && point != b && point != c && IsInsideTriangle(a, b, c, point, relaxed)) return true;
        }
        return false;
    }

    /// <summary>计算包围盒尺寸</summary>
    public void GetBounds(out float width, out float height)
    {
        GetBounds(Points, out width, out height);
    }

    /// <summary>计算包围盒尺寸</summary><param name="points">点数组</param>
    public void GetBounds(Double2[] points, out float width, out float height)
    {
        // Starting from plus and minus MaxCoordinate, an empty array yields a width and height of
        // -2e10.
        Double2 min = new Double2((double)MaxCoordinate, (double)MaxCoordinate);
        Double2 max = new Double2((double)(-MaxCoordinate), (double)(-MaxCoordinate));
        for (var i = 0; i < points.Length; i++)
        {
            if (points[i].X < min.X) min.X = points[i].X;
            if (points[i].Y < min.Y) min.Y = points[i].Y;
            if (points[i].X > max.X) max.X = points[i].X;
            if (points[i].Y > max.Y) max.Y = points[i].Y;
        }
        width = (float)(max.X - min.X);
        height = (float)(max.Y - min.Y);
    }

    /// <summary>计算面积(绝对值)</summary>
    public double GetArea()
    {
        return Math.Abs(GetArea(Points));
    }

    /// <summary>计算有向面积</summary><param name="points">点数组</param>
    public double GetArea(Double2[] points)
    {
        double area = 0d;
        Double2 origin = points[0];
        // Fans from points[0]; fewer than three points leave the sum at 0, and an empty array
        // throws.
        for (var i = 1; i < points.Length - 1; i++)
        {
            Double2 current = points[i];
            Double2 next = points[i + 1];
            area += Double2.Cross(next - origin, current - origin);
        }
        return area * 0.5;
    }

    /// <summary>三角剖分</summary><param name="polygon">多边形顶点</param><param name="keepWinding">保持原始环绕方向</param>
    public int[] Triangulate(Double2[] polygon, bool keepWinding)
    {
        double area = GetArea(polygon);
        if (area < 0d)
        {
            Points = new Double2[polygon.Length];
            // BuildRing then gives Points[i] the rank n-1-i, its index in polygon; for n = 4,
            // Points[0] is polygon[3] with rank 3.
            for (var i = polygon.Length - 1; i >= 0; i--) Points[i] = polygon[polygon.Length - 1 - i];
            _head = BuildRing(Points, true);
        }
        else
        {
            Points = polygon;
            _head = BuildRing(polygon, false);
        }
        int[] indices = Triangulate(_head);
        // Triangles from the reversed ring run opposite to the input, so swapping the last two
        // indices restores its winding: (0,1,2) becomes (0,2,1).
        if (area < 0d && keepWinding)
        {
            int[] flipped = new int[indices.Length];
            for (var i = 0; i < indices.Length / 3; i++)
            {
                flipped[i * 3] = indices[i * 3];
                flipped[i * 3 + 1] = indices[i * 3 + 2];
                flipped[i * 3 + 2] = indices[i * 3 + 1];
            }
            return flipped;
        }
        return indices;
    }

    private LinkedNode BuildRing(Double2[] points, bool reversed)
    {
        LinkedNode head = new LinkedNode();
        LinkedNode current = head;
        LinkedNode node = null;
        current.payload = points[0];
        current.rank = reversed ? points.Length - 1 : 0;
        for (var i = 1; i < points.Length; i++)
        {
            node = new LinkedNode();
            node.rank = reversed ? points.Length - i - 1 : i;
            current.next = node;
            node.payload = points[i];
            current = node;
        }
        // With a single point, node stays null, so at least two points are needed.
        node.next = head;
        return head;
    }

    private int[] Triangulate(LinkedNode head)
    {
        List<int> indices = new List<int>();
        LinkedNode node = head;
        var iterations = 0;
        // After 100 times the point count the loop stops even if more than two nodes remain,
        // returning fewer triangles; beyond 30 times, containment switches to relaxed mode.
        while (iterations < 100 * Points.Length)
        {
            iterations++;
            Double2 a = node.payload;
            Double2 b = node.next.payload;
            Double2 c = node.next.next.payload;
            if (IsClockwiseTurn(a, b, c, false) && !ContainsAnyPoint(a, b, c, iterations > 30 * Points.Length))
            {
                indices.Add(node.rank);
                indices.Add(node.next.rank);
                indices.Add(node.next.next.rank);
                // Clipping unlinks the middle node; the walk ends when two nodes remain, which is
                // after n - 2 clips if every clip succeeds.
                node.next = node.next.next;
            }
            if (node.next.next == node) break;
            node = node.next;
        }
        return indices.ToArray();
    }
}
