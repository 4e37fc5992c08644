/*
 * Finds where a line segment, or the full circle of an arc, crosses the four edges of an
 * axis-aligned box. For a segment, each edge line is solved with the segment's line by Cramer's
 * rule, and a point is kept only if it lies inside both the edge and the segment. For an arc, each
 * edge is parametrised from a corner and the crossing is found by solving a quadratic in t.
 */
using System;
using System.Collections.Generic;

internal sealed class Intersections
{
    public static List<Double2> SegmentIntersections(Bounds2D box, LineShape segment)
    {
        List<Double2> points = new List<Double2>();
        // The first edge line is width·y = width·Min.Y, which is y = Min.Y, and the next call uses
        // y = Max.Y. A zero-width box gives a zero determinant and therefore no point. A segment
        // through a corner is reported by both edges that meet there.
        Double2? point = LineIntersection(segment, 0.0, box.Max.X - box.Min.X, (box.Max.X - box.Min.X) * box.Min.Y);
        if (point.HasValue)
        {
            if (box.Min.X <= point.Value.X && point.Value.X <= box.Max.X && IsOnSegment(segment, point.Value))
                points.Add(point.Value);
        }
        point = LineIntersection(segment, 0.0, box.Max.X - box.Min.X, (box.Max.X - box.Min.X) * box.Max.Y);
        if (point.HasValue)
        {
            if (box.Min.X <= point.Value.X && point.Value.X <= box.Max.X && IsOnSegment(segment, point.Value))
                points.Add(point.Value);
        }
        // The vertical edges are height·x = height·Min.X and then Max.X, and their points are
        // checked against the Y range.
        point = LineIntersection(segment, box.Max.Y - box.Min.Y, 0.0, (box.Max.Y - box.Min.Y) * box.Min.X);
        if (point.HasValue)
        {
            if (box.Min.Y <= point.Value.Y && point.Value.Y <= box.Max.Y && IsOnSegment(segment, point.Value))
                points.Add(point.Value);
        }
        point = LineIntersection(segment, box.Max.Y - box.Min.Y, 0.0, (box.Max.Y - box.Min.Y) * box.Max.X);
        if (point.HasValue)
        {
            if (box.Min.Y <= point.Value.Y && point.Value.Y <= box.Max.Y && IsOnSegment(segment, point.Value))
                points.Add(point.Value);
        }
        return points;
    }

    public static List<Double2> EdgeIntersections(Bounds2D box, ArcShape arc)
    {
        List<Double2> points = new List<Double2>();
        // The radius is the distance from StartPoint to Center. The edges are bottom and left from
        // Min and top and right from Max, each run with t from 0 to 1.
        points.AddRange(CircleIntersections(arc.StartPoint, arc.Center, box.Min.X, box.Min.Y, box.Max.X - box.Min.X, 0.0));
        points.AddRange(CircleIntersections(arc.StartPoint, arc.Center, box.Min.X, box.Min.Y, 0.0, box.Max.Y - box.Min.Y));
        points.AddRange(CircleIntersections(arc.StartPoint, arc.Center, box.Max.X, box.Max.Y, box.Min.X - box.Max.X, 0.0));
        points.AddRange(CircleIntersections(arc.StartPoint, arc.Center, box.Max.X, box.Max.Y, 0.0, box.Min.Y - box.Max.Y));
        return points;
    }

    private static bool IsOnSegment(LineShape segment, Double2 point)
    {
        // A plain range check on both coordinates is enough here, because callers pass only points
        // already on the segment's infinite line.
        bool withinX = (segment.Start.X <= point.X && point.X <= segment.End.X) || (segment.End.X <= point.X && point.X <= segment.Start.X);
        if (!withinX)
            return false;
        return (segment.Start.Y <= point.Y && point.Y <= segment.End.Y) || (segment.End.Y <= point.Y && point.Y <= segment.Start.Y);
    }

    private static Double2? LineIntersection(LineShape segment, double a2, double b2, double c2)
    {
        // This is the segment's line in the form a1·x + b1·y = c1, built from its two endpoints.
        // Parallel lines give a zero determinant and a null result.
        double a1 = segment.End.Y - segment.Start.Y;
        double b1 = segment.Start.X - segment.End.X;
        double c1 = a1 * segment.Start.X + b1 * segment.Start.Y;
        double determinant = a1 * b2 - a2 * b1;
        if (determinant == 0.0)
            return null;
        // The result is rounded to 10 decimals before the callers' range tests compare it with the
        // box and segment bounds.
        double x = Math.Round((b2 * c1 - b1 * c2) / determinant, 10);
        double y = Math.Round((a1 * c2 - a2 * c1) / determinant, 10);
        return new Double2(x, y);
    }

    private static List<Double2> CircleIntersections(Double2 onCircle, Double2 center, double x, double y, double dx, double dy)
    {
        List<Double2> points = new List<Double2>();
        double radius = Math.Sqrt((onCircle.X - center.X) * (onCircle.X - center.X) + (onCircle.Y - center.Y) * (onCircle.Y - center.Y));
        // Substituting (x + dx·t, y + dy·t) into the circle equation gives a·t² + b·t + c = 0. For
        // example, center (0,0), radius 1 and an edge from (-2,0) with dx 4 give a 16, b -16 and c
        // 3, so t is 0.75 or 0.25 and the points are (1,0) and (-1,0). Roots outside 0 to 1 lie
        // beyond the edge.
        double a = dx * dx + dy * dy;
        double b = 2.0 * (dx * (x - center.X) + dy * (y - center.Y));
        double c = (x - center.X) * (x - center.X) + (y - center.Y) * (y - center.Y) - radius * radius;
        double discriminant = b * b - 4.0 * a * c;
        double t;
        if (discriminant == 0.0)
        {
            t = -b / (2.0 * a);
            if (0.0 <= t && t <= 1.0)
                points.Add(new Double2(x + dx * t, y + dy * t));
        }
        else if (discriminant > 0.0)
        {
            double root = Math.Sqrt(discriminant);
            t = (-b + root) / (2.0 * a);
            if (0.0 <= t && t <= 1.0)
                points.Add(new Double2(x + dx * t, y + dy * t));
            t = (-b - root) / (2.0 * a);
            if (0.0 <= t && t <= 1.0)
                points.Add(new Double2(x + dx * t, y + dy * t));
        }
        return points;
    }
}
