using System;
using System.Collections.Generic;

/// <summary>
/// Helper methods for colors, random values, bounds, text measurement and unit conversion.
/// </summary>
internal sealed class MathUtil
{
    /// <summary>
    /// Random number generator object.
    /// </summary>
    static Random _rand = new Random();

    /// <summary>
    /// Splits a color into its normalized components and its opacity.
    /// </summary>
    /// <param name="color">System.Drawing.Color object.</param>
    /// <param name="newColor">Normalized color components.</param>
    /// <param name="opacity">Opacity.</param>
    public static void SplitColor(System.Drawing.Color color, out Vector3 newColor, out double opacity)
    {
        // Each 0–255 channel is scaled to 0.0–1.0, e.g. R = 128 gives about 0.502.
        newColor = new Vector3(color.R / 255.0, color.G / 255.0, color.B / 255.0);
        opacity = color.A / 255.0;
    }

    /// <summary>
    /// Formats normalized color components as a hex color string.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>The hex color string.</returns>
    public static string FormatHexColor(Vector3 color)
    {
        // Components are expected in 0–1. Casting truncates rather than rounds, so 0.999 gives 254
        // (FE), not 255.
        int r = (int)(color.X * 255);
        int g = (int)(color.Y * 255);
        int b = (int)(color.Z * 255);

        return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }

    /// <summary>
    /// Gets the color and opacity.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <param name="newColor">The new color.</param>
    /// <param name="opacity">The opacity.</param>
    public static void SplitColor(int color, out Vector3 newColor, out double opacity)
    {
        // The int is read as packed ARGB with alpha in the high byte, e.g. 0x80FF0000 is red at an
        // opacity of about 0.502.
        SplitColor(System.Drawing.Color.FromArgb(color), out newColor, out opacity);
    }

    /// <summary>
    /// Random color.
    /// </summary>
    /// <returns>A random color for which each component is between 0 and 1.</returns>
    public static Vector3 RandomColor()
    {
        // NextDouble returns values in [0, 1), so a component can be 0 but never 1.
        return new Vector3((_rand.NextDouble()), (_rand.NextDouble()), (_rand.NextDouble()));
    }

    /// <summary>
    /// Random angle.
    /// </summary>
    /// <returns>A random double between 0 and 2*pi.</returns>
    public static double RandomAngle()
    {
        // The result lies in [0, 2π); 2π itself is never returned.
        return RandomBetween(0.0, 2.0 * Math.PI);
    }

    /// <summary>
    /// Converts a bounding box to a polygon with its four corners.
    /// </summary>
    /// <param name="bounds">The bounding box.</param>
    /// <returns>Polygon object.</returns>
    public static Polygon BoundsToPolygon(BoundingBox bounds)
    {
        // Corners are added in the order min, (min X, max Y), max, (max X, min Y), so the outline
        // follows the box edges without crossing.
        var corners = new List<BuildOptions>();
        corners.Add(bounds.Min);
        corners.Add(new BuildOptions(bounds.Min.X, bounds.Max.Y));
        corners.Add(bounds.Max);
        corners.Add(new BuildOptions(bounds.Max.X, bounds.Min.Y));
        return new Polygon(corners);
    }

    /// <summary>
    /// Random point inside a bounding box.
    /// </summary>
    /// <param name="bounds">The bounding box.</param>
    /// <returns>Random point within the bounds.</returns>
    public static BuildOptions RandomPointInBounds(BoundingBox bounds)
    {
        // Each axis is drawn on its own and is uniform over [min, max) for that axis.
        return new BuildOptions(RandomBetween(bounds.Min.X, bounds.Max.X), RandomBetween(bounds.Min.Y, bounds.Max.Y));
    }

    /// <summary>
    /// Random double between two values.
    /// </summary>
    /// <param name="min">Minimum value.</param>
    /// <param name="max">Maximum value.</param>
    /// <returns>Random double between min and max.</returns>
    public static double RandomBetween(double min, double max)
    {
        // The [0, 1) value is scaled and shifted, e.g. min 2, max 5, randNum 0.5 gives 3.5. If min
        // > max, the result lies in (max, min].
        var randNum = _rand.NextDouble();
        var scale = max - min;
        var result = randNum * scale + min;
        return result;
    }

    /// <summary>
    /// Converts from radians to degrees.
    /// </summary>
    /// <param name="rad">Radians.</param>
    /// <returns>Degrees.</returns>
    public static double RadiansToDegrees(double rad)
    {
        return rad * (180.0 / Math.PI);
    }

    /// <summary>
    /// Converts from degrees to radians.
    /// </summary>
    /// <param name="deg">Degrees.</param>
    /// <returns>Radians.</returns>
    public static double DegreesToRadians(double deg)
    {
        return deg * Math.PI / 180.0;
    }

    /// <summary>
    /// Measures the width of a text for the given font and size.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="size">The font size.</param>
    /// <param name="text">The text.</param>
    /// <returns>The text width.</returns>
    public static double MeasureTextWidth(IDataGateway font, double size, string text)
    {
        // Null or empty text measures as zero width.
        if (string.IsNullOrEmpty(text))
        {
            return 0.0;
        }

        double width = 0.0;
        foreach (char character in text)
        {
            uint glyphIndex = font.GetIndexOf(character);
            // Width is the plain sum of each glyph's advance times size, with no adjustment
            // between neighbouring characters.
            width += font.GetAdvanceWidth(glyphIndex) * size;
        }
        return width;
    }

    /// <summary>
    /// Measures the line height for the given font and size.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="size">The font size.</param>
    /// <param name="text">The text.</param>
    /// <returns>The line height.</returns>
    public static double MeasureLineHeight(IDataGateway font, double size, string text)
    {
        return font.GetLineHeight() * size;
    }

    /// <summary>
    /// Converts millimeters to points.
    /// </summary>
    public static float MillimetersToPoints(float millimeters)
    {
        // This uses 25.4 mm per inch and 72 points per inch, so 25.4 mm gives 72 pt and 10 mm
        // gives about 28.35 pt.
        return InchesToPoints(MillimetersToInches(millimeters));
    }

    /// <summary>
    /// Converts millimeters to inches.
    /// </summary>
    public static float MillimetersToInches(float millimeters)
    {
        return millimeters / 25.4f;
    }

    /// <summary>
    /// Converts points to millimeters.
    /// </summary>
    public static float PointsToMillimeters(float points)
    {
        // Points go through inches, so 72 pt gives 1 in, which gives 25.4 mm.
        return InchesToMillimeters(PointsToInches(points));
    }

    /// <summary>
    /// Converts points to inches.
    /// </summary>
    public static float PointsToInches(float points)
    {
        return points / 72f;
    }

    /// <summary>
    /// Converts inches to millimeters.
    /// </summary>
    public static float InchesToMillimeters(float inches)
    {
        return inches * 25.4f;
    }

    /// <summary>
    /// Converts inches to points.
    /// </summary>
    public static float InchesToPoints(float inches)
    {
        return inches * 72f;
    }

    /// <summary>
    /// Converts millimeters to points.
    /// </summary>
    public static double MillimetersToPoints(double millimeters)
    {
        // The double overloads use the same factors as the float ones and keep more precision on
        // round trips.
        return InchesToPoints(MillimetersToInches(millimeters));
    }

    /// <summary>
    /// Converts millimeters to inches.
    /// </summary>
    public static double MillimetersToInches(double millimeters)
    {
        return millimeters / 25.4;
    }

    /// <summary>
    /// Converts points to millimeters.
    /// </summary>
    public static double PointsToMillimeters(double points)
    {
        return InchesToMillimeters(PointsToInches(points));
    }

    /// <summary>
    /// Converts points to inches.
    /// </summary>
    public static double PointsToInches(double points)
    {
        return points / 72.0;
    }

    /// <summary>
    /// Converts inches to millimeters.
    /// </summary>
    public static double InchesToMillimeters(double inches)
    {
        return inches * 25.4;
    }

    /// <summary>
    /// Converts inches to points.
    /// </summary>
    public static double InchesToPoints(double inches)
    {
        return inches * 72.0;
    }
}
