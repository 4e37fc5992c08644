/*
 * Represents an elliptical arc on a sheet as a center, two radii, a rotation, and start and end
 * parameter angles, all in radians. Instances come from a string array via Parse or from XML via
 * FromXml, and ToXml writes the same attributes back. CollectGeometry samples the arc into pairs
 * of segment endpoints, adding one Order entry per point to a parallel index list, and ToString
 * formats those pairs as text. FillBounds grows a box by the arc's endpoints and by any axis
 * extremes inside its sweep, while SetPoint and SetScale move and scale the arc in place.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class EllipticArc : SheetElement
{
    public Double2 Center;
    public double RadiusX;
    public double RadiusY;
    public double Rotation;
    /// <summary>
    /// StartAngle and EndAngle are parameters of the ellipse, as used in PointAt, not polar angles;
    /// the arc covers parameters from StartAngle upward to EndAngle, wrapping past 2π when EndAngle
    /// is smaller.
    /// </summary>
    public double StartAngle;
    public double EndAngle;

    // Constructors:
    public EllipticArc(
        Double2 center,
        double rotation, double radiusX, double radiusY,
        double startAngle, double endAngle,
        int order, int depth)
    {
        Center = center;

        Rotation = rotation;
        RadiusX = radiusX;
        RadiusY = radiusY;

        StartAngle = startAngle;
        EndAngle = endAngle;

        Order = order;
        Depth = depth;
    }

    // Factory:
    public static EllipticArc Parse(string[] a)
    {
        string[] e = a;

        Double2 o = new Double2(double.Parse(e[1], NumberFormats.InvariantCulture), double.Parse(e[2], NumberFormats.InvariantCulture));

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
    /// <summary>
    /// Each consecutive pair of points from CollectGeometry becomes one segment of the string;
    /// indexing i + 1 relies on CollectGeometry adding points two at a time. Passing null bounds
    /// keeps the 0.15 step, and coordinates use double.ToString with the current culture.
    /// </summary>
    public override string ToString()
    {
        List<Double2> points = new List<Double2>();
        List<int> indices = new List<int>();

        CollectGeometry(ref points, ref indices, null);

        // "curve" string:
        StringBuilder curve = new StringBuilder();
        for (int i = 0; i < points.Count; i += 2)
        {
            curve.Append((
                StringResolver.Decode(344110468) + points[i].X.ToString() + StringResolver.Decode(344073742) + points[i].Y.ToString()
                + StringResolver.Decode(344073742) + points[i + 1].X.ToString() + StringResolver.Decode(344073742) + points[i + 1].Y.ToString()
                + StringResolver.Decode(344073742)));
        }

        return curve.ToString();
    }
    /// <summary>
    /// Moves the arc by adding offset to Center; the radii and angles stay unchanged.
    /// </summary>
    public override void SetPoint(Double2 offset)
    {
        Center += offset;
    }
    /// <summary>
    /// Scales about the origin: Center and both radii are multiplied, while Rotation and the angles
    /// are kept, since uniform scaling does not change them.
    /// </summary>
    public override void SetScale(double factor)
    {
        Center *= factor;
        RadiusX *= factor;
        RadiusY *= factor;
    }
    /// <summary>
    /// The two endpoints always count; each point where the ellipse reaches an x or y extreme
    /// counts only if its parameter lies within the sweep measured from StartAngle.
    /// </summary>
    public override void FillBounds(Bounds2D box)
    {
        box.ExpandToInclude(PointAt(StartAngle));
        box.ExpandToInclude(PointAt(EndAngle));

        double sweep = NormalizeAngle(EndAngle - StartAngle);
        // NormalizeAngle maps a whole turn to 0, so a span of 2π or more (for example start 0, end
        // 2π) is forced to the full ellipse instead of an empty sweep.
        if (EndAngle - StartAngle >= 6.283185307179586)
        {
            sweep = 6.283185307179586;
        }

        double tolerance = 0.0001;
        // When Rotation is within 1e-4 of a multiple of π/2, the extremes lie at parameters 0,
        // π/2, π and 3π/2, and the formulas below would need a tangent that is zero or unbounded.
        // The third test catches the negative remainders that C# % returns for negative rotations.
        if (Math.Abs(Rotation % 1.5707963267948966) < tolerance
            || Math.Abs(Rotation % 1.5707963267948966 - 1.5707963267948966) < tolerance
            || Math.Abs(Rotation % 1.5707963267948966 + 1.5707963267948966) < tolerance)
        {
            for (double angle = 0d; angle < 6.283185307179586; angle += 1.5707963267948966)
            {
                if (NormalizeAngle(angle - StartAngle) <= sweep)
                {
                    box.ExpandToInclude(PointAt(angle));
                }
            }

            return;
        }

        // Setting the derivative of the rotated x coordinate to zero gives tan t = -(RadiusY /
        // RadiusX) tan(Rotation). Atan returns one root in (-π/2, π/2), and adding π gives the
        // opposite extreme.
        double extreme = Math.Atan(-RadiusY / RadiusX * Math.Tan(Rotation));
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.ExpandToInclude(PointAt(extreme));
        }

        extreme += 3.141592653589793;
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.ExpandToInclude(PointAt(extreme));
        }

        // The same for the y coordinate, where tan t = (RadiusY / RadiusX) / tan(Rotation).
        extreme = Math.Atan(RadiusY / RadiusX / Math.Tan(Rotation));
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.ExpandToInclude(PointAt(extreme));
        }

        extreme += 3.141592653589793;
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.ExpandToInclude(PointAt(extreme));
        }
    }
    /// <summary>
    /// Takes the axis-aligned point from the radii, turns it by Rotation, then shifts it to Center;
    /// CollectGeometry computes the same points inline.
    /// </summary>
    private Double2 PointAt(double angle)
    {
        Double2 point = new Double2(RadiusX * Math.Cos(angle), RadiusY * Math.Sin(angle));
        point.Rotate(Rotation);

        return point + Center;
    }
    private double NormalizeAngle(double angle)   // Maps any angle into [0, 2 * pi).
    {
        // C# % keeps the sign of the dividend, so -π/2 is still -π/2 after this step; adding 2π
        // gives 3π/2, and the second % brings positive inputs back below 2π.
        angle = angle % 6.283185307179586;
        return (angle + 6.283185307179586) % 6.283185307179586;
    }
    /// <summary>
    /// Doubles are written in the invariant culture. When includeDepth is false the last argument
    /// is null, which XElement ignores, so no depth attribute is written.
    /// </summary>
    public override XElement ToXml(bool includeDepth)
    {
        return new XElement(StringResolver.Decode(344110383),
        new XAttribute(StringResolver.Decode(344067034), Center.ToString()),
        new XAttribute(StringResolver.Decode(344110121), RadiusX.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110171), RadiusY.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110149), Rotation.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110199), StartAngle.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110177), EndAngle.ToString(NumberFormats.InvariantCulture)),
        new XAttribute(StringResolver.Decode(344110512), Order.ToString()),
        includeDepth ? new XAttribute(StringResolver.Decode(344107640), Depth.ToString()) : null);
    }

    /// <summary>
    /// Depth comes from the caller, not the element. A missing order attribute, or one that fails
    /// to parse, leaves order at 0, because TryParse sets its output to 0 on failure; any other
    /// missing attribute throws.
    /// </summary>
    internal static EllipticArc FromXml(XElement element, int depth)
    {
        // Order attribute is optional:
        int order = 0;
        if (element.Attribute(StringResolver.Decode(344110512)) != null) int.TryParse(element.Attribute(StringResolver.Decode(344110512)).Value, out order);

        // Return:
        return new EllipticArc(
            Double2.Parse(element.Attribute(StringResolver.Decode(344067034)).Value),
            double.Parse(element.Attribute(StringResolver.Decode(344110149)).Value, NumberFormats.InvariantCulture),
            double.Parse(element.Attribute(StringResolver.Decode(344110121)).Value, NumberFormats.InvariantCulture),
            double.Parse(element.Attribute(StringResolver.Decode(344110171)).Value, NumberFormats.InvariantCulture),
            double.Parse(element.Attribute(StringResolver.Decode(344110199)).Value, NumberFormats.InvariantCulture),
            double.Parse(element.Attribute(StringResolver.Decode(344110177)).Value, NumberFormats.InvariantCulture),
            order,
            depth);
    }

    /// <summary>
    /// Each pass of the loop adds a segment's start and end point and one Order entry per point to
    /// indices, so both lists grow in step; bounds only chooses the step size.
    /// </summary>
    public override void CollectGeometry(ref List<Double2> points, ref List<int> indices, Bounds2D bounds)
    {
        double angle = EndAngle;
        double limit = StartAngle;

        // Walking a = π - t with the negated x term in offset produces the same points as PointAt,
        // so increasing a traces t from EndAngle back toward StartAngle.
        angle = 3.141592653589793 - angle;
        limit = 3.141592653589793 - limit;

        // If the end is not ahead of the start, the limit wraps by 2π, so equal angles give the
        // full ellipse. For example, start 0 and end π/2 give a running from π/2 to π, a quarter
        // turn.
        if (angle >= limit)
        {
            limit = limit + 3.141592653589793 * 2.0;
        }

        double x = Math.Cos(angle) * RadiusX;
        double y = Math.Sin(angle) * RadiusY;
        double cos = Math.Cos(Rotation);
        double sin = Math.Sin(Rotation);
        Double2 offset = new Double2(-(cos * x + sin * y), cos * y - sin * x);

        // The step is in parameter radians: 0.15 by default. With bounds it is about 0.05 when
        // RadiusX exceeds 2% of the larger bounds side and 0.3 when RadiusX is under 0.1% of it,
        // so in a box 1000 wide, radii above 20 are sampled finely and radii below 1 coarsely.
        double step = 0.15;
        if (bounds != null)
        {
            Double2 size = bounds.Max - bounds.Min;
            double extent = Math.Max(size.X, size.Y);

            if (RadiusX > extent * 0.02)
            {
                step = 0.05000000074505806;
            }
            else if (RadiusX < extent * 0.001)
            {
                step = 0.3f;
            }
        }

        while (angle < limit)
        {
            indices.Add(Order);
            indices.Add(Order);
            points.Add(Center + offset);
            angle = angle + step;

            // Clamping the last step puts the final point exactly on the limit, so the arc ends at
            // its true endpoint.
            if (angle > limit) angle = limit;

            x = Math.Cos(angle) * RadiusX;
            y = Math.Sin(angle) * RadiusY;
            offset = new Double2(-(cos * x + sin * y), cos * y - sin * x);

            points.Add(Center + offset);
        }
    }
}
