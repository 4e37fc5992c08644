/*
 * Static geometry helpers. They split a color into 0–1 components and format it back, produce
 * random colors, angles and points from a single shared Random, turn a box into a four-corner
 * polygon, measure text through a provider, and convert between millimetres, inches and points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class Geometry
{
    private static Random    random = new Random();

    public static void SplitColor(Color color, out Point3D rgb, out double alpha)
    {
        // Each byte is divided by 255, so R=255 gives 1.0 and R=128 gives about 0.502.
        rgb = new Point3D(color.R / 255d, color.G / 255d, color.B / 255d);
        alpha = color.A / 255d;
    }

    public static string FormatRgb(Point3D rgb)
    {
        // The cast truncates, so 0.502×255 ≈ 128.01 becomes 128, but 0.5×255 = 127.5 becomes 127.
        // Inputs outside 0–1 give results outside the byte range.
        int                  red = (int)(rgb.X * 255d);
        int                  green = (int)(rgb.Y * 255d);
        int                  blue = (int)(rgb.Z * 255d);
        return StringTable.cxg(-417469597) + red.ToString(StringTable.cxg(-417474145)) + green.ToString(StringTable.cxg(-417474145)) + blue.ToString(StringTable.cxg(-417474145));
    }

    public static void SplitColor(int argb, out Point3D rgb, out double alpha)
    {
        SplitColor(Color.FromArgb(argb), out rgb, out alpha);
    }

    public static Point3D RandomColor()
    {
        // Each component lies in [0, 1), because NextDouble never returns 1.
        return new Point3D(random.NextDouble(), random.NextDouble(), random.NextDouble());
    }

    public static double RandomAngle()
    {
        return RandomBetween(0, 2 * Math.PI);
    }

    public static ViewGroup BoundsToPolygon(BoundingBox2 box)
    {
        List<Double2>       points = new List<Double2>();
        points.Add(box.ggx);
        // Lists the corners in order around the box, so consecutive points share an edge: ggx,
        // (ggx.X, ggy.Y), ggy, then (ggy.X, ggx.Y).
        points.Add(new Double2(box.ggx.X, box.ggy.Y));
        points.Add(box.ggy);
        points.Add(new Double2(box.ggy.X, box.ggx.Y));
        ViewGroup            polygon = new ViewGroup(points);
        return polygon;
    }

    public static Double2 RandomPointIn(BoundingBox2 box)
    {
        Double2 point = new Double2(RandomBetween(box.ggx.X, box.ggy.X), RandomBetween(box.ggx.Y, box.ggy.Y));
        return point;
    }

    public static double RandomBetween(double min, double max)
    {
        double               factor = random.NextDouble();
        // Maps the factor in [0, 1) linearly onto [min, max). For example, factor 0.25 with min 2
        // and max 6 gives 3. If min exceeds max, the result falls between them in the reverse
        // direction.
        double result = factor * (max - min) + min;

        return result;
    }

    public static double RadToDeg(double radians)
    {
        double result = radians * (180d / Math.PI);
        return result;
    }

    public static double DegToRad(double degrees)
    {
        double result = degrees * Math.PI / 180d;
        return result;
    }

    public static double MeasureWidth(IGeometryProvider provider, double size, string text)
    {
        // Null or empty text measures 0.
        if (string.IsNullOrEmpty(text))
        {
            return 0d;
        }

        double               width = 0d;
        foreach (char c in text)
        {
            uint index = provider.GetIndexOfChar(c);
            // Each character's width is the provider value at its glyph index scaled by size.
            // Values 0.5 and 0.6 at size 10 add up to 11.
            width += provider.GetValueAt(index) * size;
        }

        return width;
    }

    public static double MeasureLineHeight(IGeometryProvider provider, double size, string text)
    {
        // The text is ignored. The height depends only on the provider scale and the size.
        return provider.GetScale() * size;
    }

    public static float MmToPoints(float value)
    {
        // Goes through inches: 25.4 mm is 1 inch, which is 72 points.
        return InchesToPoints(MmToInches(value));
    }

    public static float MmToInches(float value)
    {
        return value / 25.4f;
    }

    public static float PointsToMm(float value)
    {
        return InchesToMm(PointsToInches(value));
    }

    public static float PointsToInches(float value)
    {
        return value / 72f;
    }

    public static float InchesToMm(float value)
    {
        return value * 25.4f;
    }

    public static float InchesToPoints(float value)
    {
        return value * 72f;
    }

    /// <summary>
    /// Double overloads of the float conversions above, using the same factors of 25.4 and 72.
    /// </summary>
    public static double MmToPoints(double value)
    {
        return InchesToPoints(MmToInches(value));
    }

    public static double MmToInches(double value)
    {
        return value / 25.4;
    }

    public static double PointsToMm(double value)
    {
        return InchesToMm(PointsToInches(value));
    }

    public static double PointsToInches(double value)
    {
        return value / 72.0;
    }

    public static double InchesToMm(double value)
    {
        return value * 25.4;
    }

    public static double InchesToPoints(double value)
    {
        return value * 72.0;
    }
}
