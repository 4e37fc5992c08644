using System;
using System.Runtime.InteropServices;

/// <summary>
/// The unit abstraction that all values pulled from Revit should pass through so the system always works in meters internally.
/// </summary>
[ComVisible(false)]
internal static class LengthConverter
{
    /// <summary>
    /// Number and Decimal symbols to use for internal transition
    /// </summary>
    public static System.Globalization.NumberFormatInfo NumberFormat = new System.Globalization.CultureInfo(StringTable.cxg(-417513910), false).NumberFormat;

/// <summary>
/// Convert from model mestric (ft) to internal mestric (m)
/// </summary>
    public static double FeetToMetres(double f)
    {
        // 0.3048 m per foot is exact, so 10 ft gives 3.048 m.
        var value = 0.3048d * f;

        return value;

    }
    /// <summary>
    /// Convert to model mestric (ft) from internal mestric (m)
    /// </summary>
    public static double MetresToFeet(double val)
    {
        // Divides by the same exact factor, so 3.048 m gives back 10 ft.
        var value = val / 0.3048d;

        return value;
    }


    /// <summary>
    /// Convert from model mestric (ft) to internal mestric (m)
    /// </summary>
    public static Point3D ScaleToMetres(Point3D f)
    {
        var value = f * 0.3048d;

        return value;

    }
    /// <summary>
    /// Convert to model mestric (ft) from internal mestric (m)
    /// </summary>
    public static Point3D ScaleToFeet(Point3D val)
    {
        // 3.280839895013123 is 1 / 0.3048 written as a multiplier. It matches MetresToFeet up to
        // floating-point rounding.
        var value = val * 3.280839895013123d;

        return value;
    }

    public static string FormatPoint2D(Double2 point) => $"{point.X.ToString(StringTable.cxg(-417505945), NumberFormat)}{StringTable.cxg(-417500752)}{point.Y.ToString(StringTable.cxg(-417505945), NumberFormat)}";
    public static string FormatPoint3D(Point3D point) => $"{point.X.ToString(StringTable.cxg(-417505945), NumberFormat)}{StringTable.cxg(-417500752)}{point.Y.ToString(StringTable.cxg(-417505945), NumberFormat)}{StringTable.cxg(-417500752)}{point.Z.ToString(StringTable.cxg(-417505945), NumberFormat)}";
    /// <summary>
    /// Expects three space-separated numbers in metres, read with NumberFormat, and returns them in
    /// feet. Fewer than three parts throws IndexOutOfRangeException; text that is not a number
    /// throws FormatException.
    /// </summary>
    public static Point3D ParsePoint3D(string values)
    {
        var split = values.Split(' ');
        return new Point3D(MetresToFeet(double.Parse(split[0], NumberFormat)), MetresToFeet(double.Parse(split[1], NumberFormat)), MetresToFeet(double.Parse(split[2], NumberFormat)));
    }

    /// <summary>
    /// Takes a point in feet and writes it out in metres. Formats the number with a different
    /// format string from FormatPoint3D.
    /// </summary>
    public static string FormatFeetPoint(Point3D point)
    {
        point = ScaleToMetres(point);
        return $"{point.X.ToString(StringTable.cxg(-417526177), NumberFormat)}{StringTable.cxg(-417500752)}{point.Y.ToString(StringTable.cxg(-417526177), NumberFormat)}{StringTable.cxg(-417500752)}{point.Z.ToString(StringTable.cxg(-417526177), NumberFormat)}";
    }
    /// <summary>
    /// Takes feet and returns metres as text in NumberFormat, whatever the current culture is.
    /// </summary>
    public static string FormatMetres(double val)
    {
        return FeetToMetres(val).ToString(NumberFormat);
    }


    public static Bounds2D ScaleSegmentToMetres(Bounds2D box)
    {
        var result = new Bounds2D();
        result.Min = ScalePoint2DToMetres(box.Min);
        result.Max = ScalePoint2DToMetres(box.Max);
        return result;
    }

    public static Double2 ScalePoint2DToMetres(Double2 point)
    {
        var value = point * 0.3048d;

        return value;
    }

    /// <summary>
    /// Multiplies each coordinate by height; no unit conversion happens here.
    /// </summary>
    public static Point3D ScaleBy(Point3D view_position, double height)
    {
        Point3D xyz = new Point3D(view_position.X * height, view_position.Y * height, view_position.Z * height);
        return xyz;
    }
    /// <summary>
    /// Clamps a value between a minimum and maximum value. 
    /// </summary>
    public static T Clamp<T>(this T val, T min, T max) where T: IComparable<T>
    {
        // Returns min when val is below min, before max is checked, so an inverted range with min
        // above max always yields min.
        if (val.CompareTo(min) < 0)
            return min;
        else if(val.CompareTo(max) > 0)
            return max;
        else
            return val;
    }
}//end class
