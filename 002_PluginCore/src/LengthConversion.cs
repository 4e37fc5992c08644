using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
[ComVisible(false)]
public static class LengthConversion
{
  /// <summary>
  /// Shared mutable static; every format and parse below goes through it, so replacing it changes
  /// all text output.
  /// </summary>
  public static NumberFormatInfo InvariantFormat = new CultureInfo(StringResolver.Decode(344091124), false).NumberFormat;

  /// <summary>
  /// One international foot is exactly 0.3048 m, so 10 ft gives 3.048 m.
  /// </summary>
  public static double FeetToMeters(double a) => 0.3048 * a;

  public static double MetersToFeet(double a) => a / 0.3048;

  public static Vector32 VectorToMeters(Vector32 a) => a * 0.3048;

  /// <summary>
  /// Reciprocal of 0.3048, so a round trip through VectorToMeters returns the input up to rounding.
  /// </summary>
  public static Vector32 VectorToFeet(Vector32 a) => a * 3.280839895013123;

  public static string FormatPoint(Point2D2 a)
  {
    return a.X.ToString(StringResolver.Decode(344066777), (IFormatProvider) LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Y.ToString(StringResolver.Decode(344066777), (IFormatProvider) LengthConversion.InvariantFormat);
  }

  public static string FormatVector(Vector32 a)
  {
    return a.X.ToString(StringResolver.Decode(344066777), (IFormatProvider) LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Y.ToString(StringResolver.Decode(344066777), (IFormatProvider) LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Z.ToString(StringResolver.Decode(344066777), (IFormatProvider) LengthConversion.InvariantFormat);
  }

  /// <summary>
  /// Expects at least three space-separated numbers in meters and returns feet; fewer parts throw
  /// IndexOutOfRangeException and bad numbers throw FormatException.
  /// </summary>
  public static Vector32 ParseVector(string a)
  {
    string[] strArray = a.Split(' ');
    return new Vector32(LengthConversion.MetersToFeet(double.Parse(strArray[0], (IFormatProvider) LengthConversion.InvariantFormat)), LengthConversion.MetersToFeet(double.Parse(strArray[1], (IFormatProvider) LengthConversion.InvariantFormat)), LengthConversion.MetersToFeet(double.Parse(strArray[2], (IFormatProvider) LengthConversion.InvariantFormat)));
  }

  public static string FormatVectorInMeters(Vector32 a)
  {
    // Converts to meters first, unlike FormatVector, which writes the feet values as they are.
    a = LengthConversion.VectorToMeters(a);
    return a.X.ToString(StringResolver.Decode(344087009), (IFormatProvider) LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Y.ToString(StringResolver.Decode(344087009), (IFormatProvider) LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Z.ToString(StringResolver.Decode(344087009), (IFormatProvider) LengthConversion.InvariantFormat);
  }

  /// <summary>
  /// Input is feet and output is meters, with no explicit format string; 1 ft gives "0.3048".
  /// </summary>
  public static string FormatMeters(double a) => LengthConversion.FeetToMeters(a).ToString((IFormatProvider) LengthConversion.InvariantFormat);

  public static BoundingBox4 SegmentToMeters(BoundingBox4 a)
  {
    BoundingBox4 box = new BoundingBox4();
    box.Min = LengthConversion.PointToMeters(a.Min);
    box.Max = LengthConversion.PointToMeters(a.Max);
    return box;
  }

  public static Point2D2 PointToMeters(Point2D2 a) => a * 0.3048;

  public static Vector32 ScaleVector(Vector32 a, double b)
  {
    return new Vector32(a.X * b, a.Y * b, a.Z * b);
  }

  /// <summary>
  /// If b exceeds e, a value below b returns b and is never compared with e.
  /// </summary>
  public static T Clamp<T>(this T a, T b, T e) where T : IComparable<T>
  {
    if (a.CompareTo(b) < 0)
      return b;
    return a.CompareTo(e) > 0 ? e : a;
  }
}
