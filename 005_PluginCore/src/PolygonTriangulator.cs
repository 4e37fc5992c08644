/*
 * Triangulates a simple polygon by ear clipping and also reports its bounding extent and area.
 * Triangulate reverses the input when its signed area is negative and links the points into a
 * circular list. ClipEars then cuts off convex vertices whose triangle holds no other input point.
 * The returned index triples always refer to the caller's original array.
 */
using System;
using System.Collections.Generic;

internal sealed class PolygonTriangulator
{
    /// <summary>
    /// Set by Triangulate and read by AnyPointInTriangle and the ClipEars iteration limits; when no
    /// reversal happens it is the caller's own array.
    /// </summary>
    public Double2[] Points;
    private PointNode head;
    public static float MaxCoordinate = 1e+10f;

    /// <summary>
    /// Checks the cross product of the two normalized directions from origin, which is the sine of
    /// the angle between them. The strict form returns true only below -1e-05, while the tolerant
    /// form also accepts near-collinear directions below 1e-05. Coincident points always return
    /// false.
    /// </summary>
    private bool IsClockwiseTurn(Double2 origin, Double2 first, Double2 second, bool tolerant)
    {
        if (second == origin || first == origin)
        {
            return false;
        }

        Double2 firstDirection = first - origin;
        Double2 secondDirection = second - origin;
        firstDirection.Normalize();
        secondDirection.Normalize();
        double cross = Double2.Cross(firstDirection, secondDirection);
        if (tolerant)
        {
            if (cross < 1e-05)
            {
                return true;
            }
        }
        else if (cross < -1e-05)
        {
            return true;
        }

        return false;
    }

    private bool IsPointInTriangle(Double2 a, Double2 b, Double2 c, Double2 point, bool tolerant)
    {
        if (IsClockwiseTurn(b, a, point, tolerant))
        {
            return false;
        }

        if (IsClockwiseTurn(c, b, point, tolerant))
        {
            return false;
        }

        if (IsClockwiseTurn(a, c, point, tolerant))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tests every input point, including ones already clipped; points equal in value to a corner
    /// are skipped, so duplicates of a corner never block the ear.
    /// </summary>
    private bool AnyPointInTriangle(Double2 a, Double2 b, Double2 c, bool tolerant)
    {
        foreach (Double2 point in Points)
        {
            if (point != a && point != b && point != c && IsPointInTriangle(a, b, c, point, tolerant))
            {
                return true;
            }
        }

        return false;
    }

    public void GetExtent(out float width, out float height)
    {
        GetExtent(Points, out width, out height);
    }

    /// <summary>
    /// Bounds start at plus and minus MaxCoordinate, so the extent is right only for coordinates
    /// inside that range. For example, points (1,2) and (4,6) give width 3 and height 4.
    /// </summary>
    public void GetExtent(Double2[] points, out float width, out float height)
    {
        Double2 min = new Double2(MaxCoordinate, MaxCoordinate);
        Double2 max = new Double2(-MaxCoordinate, -MaxCoordinate);
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i].X < min.X)
            {
                min.X = points[i].X;
            }

            if (points[i].Y < min.Y)
            {
                min.Y = points[i].Y;
            }

            if (points[i].X > max.X)
            {
                max.X = points[i].X;
            }

            if (points[i].Y > max.Y)
            {
                max.Y = points[i].Y;
            }
        }

        width = (float)(max.X - min.X);
        height = (float)(max.Y - min.Y);
    }

    public double GetArea()
    {
        return Math.Abs(ComputeSignedArea(Points));
    }

    /// <summary>
    /// Sums the cross products of a fan of triangles rooted at the first point and halves the
    /// total. For four points it adds the terms for (p0,p1,p2) and (p0,p2,p3). Fewer than three
    /// points yield 0.
    /// </summary>
    public double ComputeSignedArea(Double2[] points)
    {
        double area = 0d;
        Double2 origin = points[0];
        for (int i = 1; i < points.Length - 1; i++)
        {
            Double2 current = points[i];
            Double2 next = points[i + 1];
            area += Double2.Cross(next - origin, current - origin);
        }

        return area * 0.5;
    }

    public int[] Triangulate(Double2[] points, bool keepWinding)
    {
        double area = ComputeSignedArea(points);
        if (area < 0d)
        {
            Points = new Double2[points.Length];
            for (int i = points.Length - 1; i >= 0; i--)
            {
                Points[i] = points[points.Length - 1 - i];
            }

            head = BuildRing(Points, true);
        }
        else
        {
            Points = points;
            head = BuildRing(points, false);
        }

        int[] indices = ClipEars(head);
        // Swapping the second and third index of each triangle restores the input's orientation,
        // since the triangles were built from the reversed copy.
        if (area < 0d & keepWinding)
        {
            int[] flipped = new int[indices.Length];
            for (int i = 0; i < indices.Length / 3; i++)
            {
                flipped[i * 3] = indices[i * 3];
                flipped[i * 3 + 1] = indices[i * 3 + 2];
                flipped[i * 3 + 2] = indices[i * 3 + 1];
            }

            return flipped;
        }

        return indices;
    }

    private PointNode BuildRing(Double2[] points, bool reversed)
    {
        PointNode first = new PointNode();
        PointNode current = first;
        PointNode node = null;
        current.point = points[0];
        // When reversed, the array holds the input back to front, so node i is tagged with index
        // Length-1-i to point into the original array.
        current.index = reversed ? points.Length - 1 : 0;
        for (int i = 1; i < points.Length; i++)
        {
            node = new PointNode();
            node.index = reversed ? points.Length - i - 1 : i;
            current.next = node;
            node.point = points[i];
            current = node;
        }

        node.next = first;
        return first;
    }

    private int[] ClipEars(PointNode start)
    {
        List<int> indices = new List<int>();
        PointNode node = start;
        int iterations = 0;
        // The loop ends once only two nodes remain, or after 100 passes per point, and then
        // returns whatever triangles were found. After 30 passes per point the containment test
        // becomes tolerant, so points lying on an edge no longer block an ear.
        while (iterations < 100 * Points.Length)
        {
            iterations++;
            Double2 p0 = node.point;
            Double2 p1 = node.next.point;
            Double2 p2 = node.next.next.point;
            if (IsClockwiseTurn(p0, p1, p2, false) && !AnyPointInTriangle(p0, p1, p2, iterations > 30 * Points.Length))
            {
                indices.Add(node.index);
                indices.Add(node.next.index);
                indices.Add(node.next.next.index);
                node.next = node.next.next;
            }

            if (ReferenceEquals(node.next.next, node))
            {
                break;
            }

            node = node.next;
        }

        return indices.ToArray();
    }
}
