/*
 * Holds a cubic Bézier curve as four control points with an integer Order and Depth and a double
 * Weight. PointAt evaluates the curve, and FillBounds, CollectGeometry and ToString all work from
 * it. Transforms change the control points in place. The curve round-trips through XML via ToXml
 * and FromXml, or is built from a split text record by Parse.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class CubicBezier : SheetElement
{
    public Double2[] ControlPoints;

    /// <summary>
    /// Treated as a length: SetScale multiplies it along with the points, and ToXml writes it as
    /// the "w_w" attribute.
    /// </summary>
    public double Weight;

    public CubicBezier(Double2 A, Double2 B, Double2 C, Double2 D, int order, int depth, double weight)
    {
        ControlPoints = new Double2[4];
        ControlPoints[0] = A;
        ControlPoints[1] = B;
        ControlPoints[2] = C;
        ControlPoints[3] = D;
        Order = order;
        Depth = depth;
        Weight = weight;
    }

    /// <summary>
    /// Bernstein form of the curve: q = 0 gives ControlPoints[0], q = 1 gives ControlPoints[3], and
    /// q = 0.5 gives (P0 + 3·P1 + 3·P2 + P3) / 8.
    /// </summary>
    protected Double2 PointAt(double q)
    {
        return ControlPoints[0] * (1 - q) * (1 - q) * (1 - q) + ControlPoints[1] * 3 * (1 - q) * (1 - q) * q + ControlPoints[2] * 3 * (1 - q) * q * q + ControlPoints[3] * q * q * q;
    }

    public override void SetPoint(Double2 offset)
    {
        for (int i = 0; i < 4; ++i)
        {
            ControlPoints[i] += offset;
        }
    }

    public override void SetScale(double factor)
    {
        for (int i = 0; i < 4; ++i)
        {
            ControlPoints[i] *= factor;
        }

        Weight *= factor;
    }

    /// <summary>
    /// Returns the real roots of a·t² + b·t + c, falling back to the linear case when a is zero.
    /// The coefficients are first divided by the smallest nonzero magnitude, so (2, -6, 4) becomes
    /// (1, -3, 2), giving discriminant 1 and roots 2 and 1.
    /// </summary>
    List<double> SolveQuadratic(double a, double b, double c)
    {
        double smallest = Math.Abs(a);
        if (b != 0 && (smallest == 0 || Math.Abs(b) < smallest)) smallest = Math.Abs(b);
        if (c != 0 && (smallest == 0 || Math.Abs(c) < smallest)) smallest = Math.Abs(c);
        // Throws if all coefficients are zero, or if the smallest nonzero one is below 1e-15.
        if (smallest < 0.000000000000001) throw new Exception("Not detecting 2 points in a curve/all zero");
        a /= smallest; if (Math.Abs(a) < 0.0000000001) a = 0;
        b /= smallest; if (Math.Abs(b) < 0.0000000001) b = 0;
        c /= smallest; if (Math.Abs(c) < 0.0000000001) c = 0;

        List<double> ret = new List<double>();

        if (a == 0)
        {
            if (b == 0) return ret; // Constant nonzero, no roots
            ret.Add(-c / b); // Linear
            return ret;
        }

        double Disc = b * b - 4 * a * c;
        // A near-zero discriminant is snapped to zero, so a double root is reported once.
        if (Math.Abs(Disc) < 0.0000000001) Disc = 0;

        if (Disc < 0) return ret; // No real solutions

        ret.Add((-b + Math.Sqrt(Disc)) / (2 * a));
        if (Disc > 0) ret.Add((-b - Math.Sqrt(Disc)) / (2 * a));

        return ret;
    }

    public override void FillBounds(Bounds2D bounds)
    {
        bounds.ExpandToInclude(PointAt(0));
        bounds.ExpandToInclude(PointAt(1));

        // These are the t², t and constant coefficients of the curve's derivative, so the roots on
        // each axis are where that coordinate peaks or dips.
        Double2 N3 = -ControlPoints[0] * 3 + ControlPoints[1] * 9 - ControlPoints[2] * 9 + ControlPoints[3] * 3;
        Double2 N2 = ControlPoints[0] * 6 - ControlPoints[1] * 12 + ControlPoints[2] * 6;
        Double2 N1 = ControlPoints[1] * 3 - ControlPoints[0] * 3;

        foreach (double d in SolveQuadratic(N3.X, N2.X, N1.X))
        {
            // Only interior roots are added, because t = 0 and t = 1 were already included as the
            // endpoints.
            if (d > 0 && d < 1)
                bounds.ExpandToInclude(PointAt(d));
        }

        foreach (double d in SolveQuadratic(N3.Y, N2.Y, N1.Y))
        {
            if (d > 0 && d < 1)
                bounds.ExpandToInclude(PointAt(d));
        }
    }

    public override XElement ToXml(bool includeDepth)
    {
        // Order is written under "color" and Depth under "weight"; XElement ignores null content,
        // so without includeDepth that attribute is omitted.
        return new XElement(
            "BezierCurve",
            new XAttribute("point_0", ControlPoints[0].ToString()),
            new XAttribute("point_1", ControlPoints[1].ToString()),
            new XAttribute("point_2", ControlPoints[2].ToString()),
            new XAttribute("point_3", ControlPoints[3].ToString()),
            new XAttribute("color", Order.ToString()),
            new XAttribute("w_w", Weight),
            includeDepth ? new XAttribute("weight", Depth.ToString()) : null
        );
    }

    public override void CollectGeometry(ref List<Double2> points, ref List<int> colors, Bounds2D bounds)
    {
        // Emits 50 segments with a step of 0.02 as consecutive point pairs, each pair with two
        // matching Order entries. The half-step margin stops rounding drift in j from adding a
        // 51st segment past t = 1.
        for (double i = 0.02, j = 0; j < 1 - i / 2; j += i)
        {
            points.Add(PointAt(j));
            points.Add(PointAt(j + i));
            colors.Add(Order);
            colors.Add(Order);
        }
    }

    internal static CubicBezier FromXml(XElement element, int weight)
    {
        int order = 0;

        // A missing or non-numeric "color" leaves order at 0, but a missing point or "w_w"
        // attribute throws when its Value is read.
        if (element.Attribute("color") != null) Int32.TryParse(element.Attribute("color").Value, out order);

        return new CubicBezier(
            Double2.Parse(element.Attribute("point_0").Value),
            Double2.Parse(element.Attribute("point_1").Value),
            Double2.Parse(element.Attribute("point_2").Value),
            Double2.Parse(element.Attribute("point_3").Value),
            order,
            weight,
            Double.Parse(element.Attribute("w_w").Value, NumberFormats.Provider)
        );
    }

    /// <summary>
    /// Needs at least twelve fields: v[0] is skipped, v[1]–v[8] are the x, y pairs, v[9] becomes
    /// Order, v[10] becomes Depth and v[11] becomes Weight.
    /// </summary>
    public static CubicBezier Parse(string[] v)
    {
        var point0 = new Double2(Double.Parse(v[1], NumberFormats.Provider), Double.Parse(v[2], NumberFormats.Provider));
        var point1 = new Double2(Double.Parse(v[3], NumberFormats.Provider), Double.Parse(v[4], NumberFormats.Provider));
        var point2 = new Double2(Double.Parse(v[5], NumberFormats.Provider), Double.Parse(v[6], NumberFormats.Provider));
        var point3 = new Double2(Double.Parse(v[7], NumberFormats.Provider), Double.Parse(v[8], NumberFormats.Provider));
        int weight = int.Parse(v[9]);
        int color = int.Parse(v[10]);
        double w_w = Double.Parse(v[11], NumberFormats.Provider);
        return new CubicBezier(point0, point1, point2, point3, weight, color, w_w);
    }

    public override string ToString()
    {
        List<Double2> p = new List<Double2>();
        List<int> p2 = new List<int>();
        CollectGeometry(ref p, ref p2, null);
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < p.Count; i += 2)
        {
            // Each sampled segment becomes "BezierCurve$x1$y1$x2$y2$", so the text is the
            // 50-segment polyline rather than the control points.
            result.Append("BezierCurve$" + p[i].X + "$" + p[i].Y + "$" + p[i + 1].X + "$" + p[i + 1].Y + "$");
        }
        return result.ToString();
    }
}
