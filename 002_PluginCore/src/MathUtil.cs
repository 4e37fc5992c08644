/*
 * Static helpers for color conversion, random values, rectangle geometry, text width and unit
 * conversion between millimetres, inches and points. Unit conversions go through inches, using
 * 25.4 mm and 72 points per inch, with float and double overloads. All randomness comes from one
 * shared Random instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class MathUtil
{
    private static Random random = new Random();

    public static void FromColor(Color color, out Vector3D rgb, out double alpha)
    {
        // Each 0–255 channel is scaled to 0–1, so R=255 gives 1.0 and R=128 gives about 0.502.
        rgb = new Vector3D(color.R / 255d, color.G / 255d, color.B / 255d);
        alpha = color.A / 255d;
    }

    public static string ToHexString(Vector3D color)
    {
        // The cast truncates, so 0.502 × 255 = 128.01 becomes 128, and 0.9999 × 255 = 254.97
        // becomes 254.
        int red = (int)(color.X * 255d);
        int green = (int)(color.Y * 255d);
        int blue = (int)(color.Z * 255d);
        return StringResolver.Decode(344112349)
            + red.ToString(StringResolver.Decode(344100385))
            + green.ToString(StringResolver.Decode(344100385))
            + blue.ToString(StringResolver.Decode(344100385));
    }

    public static void FromColor(int argb, out Vector3D rgb, out double alpha)
    {
        // Color.FromArgb reads alpha from the top byte of argb, so 0x80FF0000 gives alpha about
        // 0.502 and rgb (1, 0, 0).
        FromColor(Color.FromArgb(argb), out rgb, out alpha);
    }

    public static Vector3D RandomColor()
    {
        return new Vector3D(random.NextDouble(), random.NextDouble(), random.NextDouble());
    }

    public static double RandomAngle()
    {
        // The upper bound is 2π, so the angle falls in [0, 2π).
        return RandomBetween(0d, 6.283185307179586);
    }

    public static Polygon CreateRectangle(Bounds2D box)
    {
        // The corners are added in the order min, (minX, maxY), max, (maxX, minY), which traces
        // the box edge without crossing.
        List<Double2> points = new List<Double2>();
        points.Add(box.Min);
        points.Add(new Double2(box.Min.X, box.Max.Y));
        points.Add(box.Max);
        points.Add(new Double2(box.Max.X, box.Min.Y));
        return new Polygon(points);
    }

    /// <summary>
    /// Returns the midpoint of the box.
    /// </summary>
    public static Double2 GetCenter(Bounds2D box)
    {
        return new Double2((box.Min.X + box.Max.X) / 2d, (box.Min.Y + box.Max.Y) / 2d);
    }

    public static double RandomBetween(double min, double max)
    {
        double factor = random.NextDouble();
        // NextDouble lies in [0, 1), so the result lies in [min, max); for example, factor 0.25
        // with min 2 and max 10 gives 4.
        return factor * (max - min) + min;
    }

    public static double RadiansToDegrees(double radians)
    {
        // The factor is 180/π.
        return radians * 57.29577951308232;
    }

    public static double DegreesToRadians(double degrees)
    {
        return degrees * 3.141592653589793 / 180d;
    }

    public static double MeasureText(IIndexedTable table, double size, string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0d;
        double width = 0d;
        foreach (char c in text)
        {
            // Each character's width is looked up through its table index and scaled by size;
            // widths 0.5 and 0.6 at size 10 give 11.
            uint index = table.GetIndex(c);
            width += table.GetValue(index) * size;
        }
        return width;
    }

    public static double MeasureScaled(IIndexedTable table, double size, string text)
    {
        // The result is the table total scaled by size.
        return table.GetTotal() * size;
    }

    public static float MmToPoints(float mm)
    {
        // For example, 25.4 mm becomes 1 inch, which becomes 72 points.
        return InchesToPoints(MmToInches(mm));
    }

    public static float MmToInches(float mm)
    {
        return mm / 25.4f;
    }

    public static float PointsToMm(float points)
    {
        return InchesToMm(PointsToInches(points));
    }

    public static float PointsToInches(float points)
    {
        return points / 72f;
    }

    public static float InchesToMm(float inches)
    {
        return inches * 25.4f;
    }

    public static float InchesToPoints(float inches)
    {
        return inches * 72f;
    }

    public static double MmToPoints(double mm)
    {
        return InchesToPoints(MmToInches(mm));
    }

    public static double MmToInches(double mm)
    {
        return mm / 25.4;
    }

    public static double PointsToMm(double points)
    {
        return InchesToMm(PointsToInches(points));
    }

    public static double PointsToInches(double points)
    {
        return points / 72d;
    }

    public static double InchesToMm(double inches)
    {
        return inches * 25.4;
    }

    public static double InchesToPoints(double inches)
    {
        return inches * 72d;
    }
}
