using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class EllipticArc : SheetElement
{
    public Point2D2 Center;
    public double RadiusX;
    public double RadiusY;
    public double Rotation;
    public double StartAngle;
    public double EndAngle;

    // Constructors:
    public EllipticArc(
        Point2D2 o,
        double tiltangle, double xradius, double yradius,
        double anglestart, double angleend,
        int path, int segment)
    {
        Center = o;

        Rotation = tiltangle;
        RadiusX = xradius;
        RadiusY = yradius;

        StartAngle = anglestart;
        EndAngle = angleend;

        Order = path;
        Depth = segment;
    }

    // Factory:
    public static EllipticArc Parse(string[] a)
    {
        string[] e = a;

        Point2D2 o = new Point2D2(double.Parse(e[1], NumberFormats.InvariantCulture), double.Parse(e[2], NumberFormats.InvariantCulture));

        return new EllipticArc(
                         o,
                         double.Parse(e[3], NumberFormats.InvariantCulture),
                         double.Parse(a[4], NumberFormats.InvariantCulture),
                         double.Parse(a[5], NumberFormats.InvariantCulture),

                         double.Parse(a[6], NumberFormats.InvariantCulture),
                         double.Parse(a[7], NumberFormats.InvariantCulture),
                         int.Parse(a[8]),
                         int.Parse(a[9]));
    }
    public override string ToString()
    {
        List<Point2D2> polygon_points = new List<Point2D2>();
        List<int> iss = new List<int>();

        CollectGeometry(ref polygon_points, ref iss, null);

        // "curve" string:
        StringBuilder curve = new StringBuilder();
        for (int i = 0; i < polygon_points.Count; i += 2)
        {
            curve.Append((
                StringResolver.Decode(344110468) + polygon_points[i].X.ToString() + StringResolver.Decode(344073742) + polygon_points[i].Y.ToString()
                + StringResolver.Decode(344073742) + polygon_points[i + 1].X.ToString() + StringResolver.Decode(344073742) + polygon_points[i + 1].Y.ToString()
                + StringResolver.Decode(344073742)));
        }

        return curve.ToString();
    }
    public override void SetPoint(Point2D2 b)
    {
        Center += b;
    }
    public override void SetScale(double b)
    {
        Center *= b;
        RadiusX *= b;
        RadiusY *= b;
    }
    public override void FillBounds(BoundingBox4 a)
    {
        a.ExpandToInclude(PointAt(StartAngle));
        a.ExpandToInclude(PointAt(EndAngle));

        double sweep = NormalizeAngle(EndAngle - StartAngle);
        if (EndAngle - StartAngle >= 6.283185307179586)
        {
            sweep = 6.283185307179586;
        }

        double tolerance = 0.0001;
        if (Math.Abs(Rotation % 1.5707963267948966) < tolerance
            || Math.Abs(Rotation % 1.5707963267948966 - 1.5707963267948966) < tolerance
            || Math.Abs(Rotation % 1.5707963267948966 + 1.5707963267948966) < tolerance)
        {
            for (double angle = 0d; angle < 6.283185307179586; angle += 1.5707963267948966)
            {
                if (NormalizeAngle(angle - StartAngle) <= sweep)
                {
                    a.ExpandToInclude(PointAt(angle));
                }
            }

            return;
        }

        double extreme = Math.Atan(-RadiusY / RadiusX * Math.Tan(Rotation));
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            a.ExpandToInclude(PointAt(extreme));
        }

        extreme += 3.141592653589793;
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            a.ExpandToInclude(PointAt(extreme));
        }

        extreme = Math.Atan(RadiusY / RadiusX / Math.Tan(Rotation));
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            a.ExpandToInclude(PointAt(extreme));
        }

        extreme += 3.141592653589793;
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            a.ExpandToInclude(PointAt(extreme));
        }
    }
    private Point2D2 PointAt(double a)
    {
        Point2D2 b = new Point2D2(RadiusX * Math.Cos(a), RadiusY * Math.Sin(a));
        b.Rotate(Rotation);

        return b + Center;
    }
    private double NormalizeAngle(double a)   // Maps any angle into [0, 2 * pi).
    {
        a = a % 6.283185307179586;
        return (a + 6.283185307179586) % 6.283185307179586;
    }
    public override XElement ToXml(bool a)
    {
        return new XElement(StringResolver.Decode(344110383),
        new XAttribute(StringResolver.Decode(344067034), Center.ToString()),
        new XAttribute(StringResolver.Decode(344110121), RadiusX.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110171), RadiusY.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110149), Rotation.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110199), StartAngle.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110177), EndAngle.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110512), Order.ToString()),
        a ? new XAttribute(StringResolver.Decode(344107640), Depth.ToString()) : null);
    }

    internal static EllipticArc FromXml(XElement a, int b)
    {
        // Order attribute is optional:
        int f = 0;
        if (a.Attribute(StringResolver.Decode(344110512)) != null) int.TryParse(a.Attribute(StringResolver.Decode(344110512)).Value, out f);

        // Return:
        return new EllipticArc(
            Point2D2.Parse(a.Attribute(StringResolver.Decode(344067034)).Value),
            double.Parse(a.Attribute(StringResolver.Decode(344110149)).Value, NumberFormats.InvariantCulture),
            double.Parse(a.Attribute(StringResolver.Decode(344110121)).Value, NumberFormats.InvariantCulture),
            double.Parse(a.Attribute(StringResolver.Decode(344110171)).Value, NumberFormats.InvariantCulture),
            double.Parse(a.Attribute(StringResolver.Decode(344110199)).Value, NumberFormats.InvariantCulture),
            double.Parse(a.Attribute(StringResolver.Decode(344110177)).Value, NumberFormats.InvariantCulture),
            f,
            b);
    }

    public override void CollectGeometry(ref List<Point2D2> polygon_points, ref List<int> iss, BoundingBox4 MaxScale)
    {
        double a = EndAngle;
        double aa = StartAngle;

        a = 3.141592653589793 - a;
        aa = 3.141592653589793 - aa;

        if (a >= aa)
        {
            aa = aa + 3.141592653589793 * 2.0;
        }

        double a1 = Math.Cos(a) * RadiusX;
        double a2 = Math.Sin(a) * RadiusY;
        double a3 = Math.Cos(Rotation);
        double a4 = Math.Sin(Rotation);
        Point2D2 a5_1 = new Point2D2(-(a3 * a1 + a4 * a2), a3 * a2 - a4 * a1);

        double q = 0.15;
        if (MaxScale != null)
        {
            Point2D2 a_bb = MaxScale.Max - MaxScale.Min;
            double a_b6 = Math.Max(a_bb.X, a_bb.Y);

            if (RadiusX > a_b6 * 0.02)
            {
                q = 0.05000000074505806;
            }
            else if (RadiusX < a_b6 * 0.001)
            {
                q = 0.3f;
            }
        }

        while (a < aa)
        {
            iss.Add(Order);
            iss.Add(Order);
            polygon_points.Add(Center + a5_1);
            a = a + q;

            if (a > aa) a = aa;

            a1 = Math.Cos(a) * RadiusX;
            a2 = Math.Sin(a) * RadiusY;
            a5_1 = new Point2D2(-(a3 * a1 + a4 * a2), a3 * a2 - a4 * a1);

            polygon_points.Add(Center + a5_1);
        }
    }
}
