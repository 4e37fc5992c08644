/*
 * Static helpers for colours, random values, rectangles, text width and length units. Colour
 * channels scale between 0–255 and 0–1, and random values come from one shared Random. Rectangles
 * become four-point polygons, and text width is summed from per-glyph advance widths. Millimetres
 * and points convert through inches at 25.4 mm or 72 points per inch. The file also defines an
 * attribute that attaches a label string to assemblies, properties or fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

internal sealed class GeometryMath
{
    private static readonly Random Rand = new Random();

    /// <summary>
    /// Each channel is divided by 255, so a red of 51 becomes 0.2; alpha is scaled the same way.
    /// </summary>
    public static void ConvertColor(Color color, out Vector3D rgb, out double a)
    {
        rgb = new Vector3D(color.R / 255.0, color.G / 255.0, color.B / 255.0);
        a = color.A / 255.0;
    }

    /// <summary>
    /// Channels are multiplied by 255 and truncated by the int cast, so 0.999 becomes 254. Values
    /// are not clamped before formatting.
    /// </summary>
    public static string ToHexString(Vector3D color)
    {
        var r = (int)(color.X * 255);
        var g = (int)(color.Y * 255);
        var b = (int)(color.Z * 255);
        return ResourceDecoder.GetString(1125820843) + r.ToString(ResourceDecoder.GetString(1125816887)) + g.ToString(ResourceDecoder.GetString(1125816887)) + b.ToString(ResourceDecoder.GetString(1125816887));
    }
    
    /// <summary>
    /// The int is read as packed ARGB by Color.FromArgb and then split like any Color.
    /// </summary>
    public static void ConvertArgb(int color, out Vector3D rgb, out double a)
    {
        ConvertColor(System.Drawing.Color.FromArgb(color), out rgb, out a);
    }

    public static Vector3D RandomVector()
    {
        return new Vector3D(Rand.NextDouble(), Rand.NextDouble(), Rand.NextDouble());
    }

    public static double RandomAngle()
    {
        // Returns an angle in radians in the range [0, 2π).
        return RandomBetween(0, Math.PI * 2);
    }

    public static Polygon CreateRectangle(Bounds2D bounds)
    {
        var a = new List<Vector2D2>();
        
        // Corners are added in boundary order: Min, (Min.X, Max.Y), Max, then (Max.X, Min.Y).
        a.Add(bounds.Min);
        a.Add(new Vector2D2(bounds.Min.X, bounds.Max.Y));
        a.Add(bounds.Max);
        a.Add(new Vector2D2(bounds.Max.X, bounds.Min.Y));
        
        return new Polygon(a);
    }

    public static Vector2D2 RandomPoint(Bounds2D bounds)
    {
        return new Vector2D2(
            RandomBetween(bounds.Min.X, bounds.Max.X),
            RandomBetween(bounds.Min.Y, bounds.Max.Y)
        );
    }

    public static double RandomBetween(double min, double max)
    {
        var r = Rand.NextDouble();
        // NextDouble is in [0, 1), so the result lies in [min, max). With min 2, max 6 and r 0.25,
        // the result is 3.
        return r * (max - min) + min;
    }

    public static double RadiansToDegrees(double radians)
    {
        return radians * (180 / Math.PI);
    }

    public static double DegreesToRadians(double degs)
    {
        return degs * Math.PI / 180;
    }
    
    /// <summary>
    /// Sums each character's glyph advance width times size, with no kerning; null or empty text
    /// measures 0. Advances of 0.5 and 0.6 at size 10 give 11.
    /// </summary>
    public static double MeasureString(IGeometryService target, double size, string text)
    {
        if (string.IsNullOrEmpty(text)) return 0;
        
        var length = 0.0;

        foreach (var chr in text)
        {
            var glyphNdx = target.GetGlyphIndex(chr);
            var advance = target.GetAdvanceWidth(glyphNdx);
            length += advance * size;
        }

        return length;
    }

    public static double ScaleFontMetric(IGeometryService target, double size, string text)
    {
        // The text is ignored; the result is the target's height scaled by size.
        return target.GetHeight() * size;
    }

    /// <summary>
    /// Converts via inches: 25.4 mm is 1 inch, which is 72 points.
    /// </summary>
    public static float MillimetresToPoints(float value)
    {
        var r = value;
        r = InchesToPoints(MillimetresToInches(r));
        return r;
    }
    
    public static float MillimetresToInches(float value)
    {
        return value / 25.4f;
    }
    
    public static float PointsToMillimetres(float value)
    {
        var r = value;
        r = InchesToMillimetres(PointsToInches(r));
        return r;
    }
    
    public static float PointsToInches(float value)
    {
        return value / 72.0f;
    }
    
    public static float InchesToMillimetres(float value)
    {
        return value * 25.4f;
    }
    
    public static float InchesToPoints(float value)
    {
        return value * 72.0f;
    }
    
    /// <summary>
    /// Double-precision overloads with the same formulas as the float versions above.
    /// </summary>
    public static double MillimetresToPoints(double value)
    {
        var r = value;
        r = InchesToPoints(MillimetresToInches(r));
        return r;
    }
    
    public static double MillimetresToInches(double value)
    {
        return value / 25.4;
    }
    
    public static double PointsToMillimetres(double value)
    {
        var r = value;
        r = InchesToMillimetres(PointsToInches(r));
        return r;
    }
    
    public static double PointsToInches(double value)
    {
        return value / 72.0;
    }
    
    public static double InchesToMillimetres(double value)
    {
        return value * 25.4;
    }
    
    public static double InchesToPoints(double value)
    {
        return value * 72.0;
    }
}

/// <summary>
/// Several labels may be applied to one target; the string is stored exactly as given.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute : System.Attribute
{
    private readonly string value;

    public LabelAttribute([NotNull] string value)
    {
        this.value = value;
    }

    [NotNull]
    public string Label => value;
}
