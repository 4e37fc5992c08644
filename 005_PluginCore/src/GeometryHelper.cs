/*
 * Finds where an axis-aligned box, with ggx as its low corner and ggy as its high corner, crosses
 * a straight segment or a circle. Each Intersect overload tests the four box edges separately and
 * collects the hits in a new list. Segments go through IntersectLine plus range checks, and
 * circles go through IntersectCircle with each edge treated as a parametric segment.
 */
using System;
using System.Collections.Generic;

internal sealed class GeometryHelper
{
    public static List<Double2> Intersect(BoundingBox2 view, SegmentRecord rectangle)
    {
        List<Double2> result = new List<Double2>();
        
        // Edge y = ggx.Y, written as A·x + B·y = C with A = 0 and B = box width; a zero-width box
        // gives no point. A hit is kept only inside the edge's x-range and the segment's extent.
        Double2? cur1 =
            GeometryHelper.IntersectLine(rectangle, 0, view.ggy.X - view.ggx.X, (view.ggy.X - view.ggx.X) * view.ggx.Y);
        if (cur1.HasValue && view.ggx.X <= cur1.Value.X && (cur1.Value.X <= view.ggy.X && GeometryHelper.IsOnSegment(rectangle, cur1.Value)))
            result.Add(cur1.Value);
        Double2? cur2 = 
            GeometryHelper.IntersectLine(rectangle, 0, view.ggy.X - view.ggx.X, (view.ggy.X - view.ggx.X) * view.ggy.Y);
        if (cur2.HasValue && view.ggx.X <= cur2.Value.X && (cur2.Value.X <= view.ggy.X && GeometryHelper.IsOnSegment(rectangle, cur2.Value)))
            result.Add(cur2.Value);
        // Same test for the vertical edge x = ggx.X, bounded by the y-range.
        Double2? cur3 = 
            GeometryHelper.IntersectLine(rectangle, view.ggy.Y - view.ggx.Y, 0, (view.ggy.Y - view.ggx.Y) * view.ggx.X);
        if (cur3.HasValue && view.ggx.Y <= cur3.Value.Y && (cur3.Value.Y <= view.ggy.Y && GeometryHelper.IsOnSegment(rectangle, cur3.Value)))
            result.Add(cur3.Value);
        Double2? cur4 = 
            GeometryHelper.IntersectLine(rectangle, view.ggy.Y - view.ggx.Y, 0, (view.ggy.Y - view.ggx.Y) * view.ggy.X);
        if (cur4.HasValue && view.ggx.Y <= cur4.Value.Y && (cur4.Value.Y <= view.ggy.Y && GeometryHelper.IsOnSegment(rectangle, cur4.Value)))
            result.Add(cur4.Value);
        return result;
    }

    public static List<Double2> Intersect(BoundingBox2 view, ArcCurveData sector)
    {
        List<Double2> result = new List<Double2>();
        // Edges start at ggx going +x and +y and at ggy going −x and −y. Hits lie on the full
        // circle through eks around eku; no arc-angle test is made here.
        result.AddRange((IEnumerable<Double2>)GeometryHelper.IntersectCircle(sector.eks, sector.eku, view.ggx.X, view.ggx.Y, view.ggy.X - view.ggx.X, 0.0));
        result.AddRange((IEnumerable<Double2>)GeometryHelper.IntersectCircle(sector.eks, sector.eku, view.ggx.X, view.ggx.Y, 0.0, view.ggy.Y - view.ggx.Y));
        result.AddRange((IEnumerable<Double2>)GeometryHelper.IntersectCircle(sector.eks, sector.eku, view.ggy.X, view.ggy.Y, view.ggx.X - view.ggy.X, 0.0));
        result.AddRange((IEnumerable<Double2>)GeometryHelper.IntersectCircle(sector.eks, sector.eku, view.ggy.X, view.ggy.Y, 0.0, view.ggx.Y - view.ggy.Y));
        return result;
    }

    private static bool IsOnSegment(SegmentRecord rectangle, Double2 i)
    {
        // Tests the segment's bounding ranges, which is enough because the point already lies on
        // the segment's line up to rounding.
        return (rectangle.Start.X <= (double)i.X && (double)i.X <= rectangle.End.X || rectangle.End.X <= (double)i.X && (double)i.X <= rectangle.Start.X) && (rectangle.Start.Y <= (double)i.Y && (double)i.Y <= rectangle.End.Y || rectangle.End.Y <= (double)i.Y && (double)i.Y <= rectangle.Start.Y);
    }

    private static Double2? IntersectLine(
      SegmentRecord rect,
      double A,
      double B,
      double C)
    {
        // Segment line num·x + y·Y = d1 with num = dy and y = −dx; Cramer's rule gives the point,
        // rounded to 10 places, and parallel lines (d2 = 0) give null. Example: segment
        // (0,0)–(2,2) and edge y = 1 of a width-4 box (A 0, B 4, C 4) give d2 = 8, x = 8/8 = 1 and
        // y = 8/8 = 1.
        double num = rect.End.Y - rect.Start.Y;
        double y = rect.Start.X - rect.End.X;
        double d1 = num * rect.Start.X + y * rect.Start.Y;
        double d2 = num * B - A * y;
        return d2 == 0.0 ? new Double2?() : new Double2?(new Double2(Math.Round((B * d1 - y * C) / d2, 10), Math.Round((num * C - A * d1) / d2, 10)));
    }

    private static List<Double2> IntersectCircle(
      Double2 P1,
      Double2 P2,
      double Qx,
      double Qy,
      double Ax,
      double Ay)
    {
        // Solves |Q + t·A − P2|² = r², with r = |P1 − P2|, as a·t² + b·t + c = 0 and keeps roots
        // with t in [0,1]. Example: centre (0,0), r = 1, Q = (−2,0), A = (4,0) give a 16, b −16, c
        // 3, discriminant 64, so t = 0.75 and 0.25, which gives (1,0) and (−1,0). A zero-length
        // edge yields NaN and adds nothing.
        List<Double2> directionVectorList = new List<Double2>();
        double num1 = Math.Sqrt(((double)P1.X - (double)P2.X) * ((double)P1.X - (double)P2.X) + ((double)P1.Y - (double)P2.Y) * ((double)P1.Y - (double)P2.Y));
        double num2 = Ax * Ax + Ay * Ay;
        double num3 = 2.0 * (Ax * (Qx - (double)P2.X) + Ay * (Qy - (double)P2.Y));
        double d1 = (Qx - (double)P2.X) * (Qx - (double)P2.X) + (Qy - (double)P2.Y) * (Qy - (double)P2.Y) - num1 * num1;
        double d2 = num3 * num3 - 4.0 * num2 * d1;
        if (d2 == 0.0)
        {
            double num4 = -num3 / (2.0 * num2);
            if (0.0 <= num4 && num4 <= 1.0)
                directionVectorList.Add(new Double2(Qx + Ax * num4, Qy + Ay * num4));
        }
        else if (d2 > 0.0)
        {
            double num4 = Math.Sqrt(d2);
            double num5 = (-num3 + num4) / (2.0 * num2);
            if (0.0 <= num5 && num5 <= 1.0)
                directionVectorList.Add(new Double2(Qx + Ax * num5, Qy + Ay * num5));
            double num6 = (-num3 - num4) / (2.0 * num2);
            if (0.0 <= num6 && num6 <= 1.0)
                directionVectorList.Add(new Double2(Qx + Ax * num6, Qy + Ay * num6));
        }
        return directionVectorList;
    }
}
