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

  public static Vector3D VectorToMeters(Vector3D a) => a * 0.3048;

  /// <summary>
  /// Reciprocal of 0.3048, so a round trip through VectorToMeters returns the input up to rounding.
  /// </summary>
  public static Vector3D VectorToFeet(Vector3D a) => a * 3.280839895013123;

  public static string FormatPoint(Double2 a)
  {
    return a.X.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Y.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat);
  }

  public static string FormatVector(Vector3D a)
  {
    return a.X.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Y.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Z.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat);
  }

  /// <summary>
  /// Expects at least three space-separated numbers in meters and returns feet; fewer parts throw
  /// IndexOutOfRangeException and bad numbers throw FormatException.
  /// </summary>
  public static Vector3D ParseVector(string a)
  {
    string[] strArray = a.Split(' ');
    return new Vector3D(LengthConversion.MetersToFeet(double.Parse(strArray[0], LengthConversion.InvariantFormat)), LengthConversion.MetersToFeet(double.Parse(strArray[1], LengthConversion.InvariantFormat)), LengthConversion.MetersToFeet(double.Parse(strArray[2], LengthConversion.InvariantFormat)));
  }

  public static string FormatVectorInMeters(Vector3D a)
  {
    // Converts to meters first, unlike FormatVector, which writes the feet values as they are.
    a = LengthConversion.VectorToMeters(a);
    return a.X.ToString(StringResolver.Decode(344087009), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Y.ToString(StringResolver.Decode(344087009), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + a.Z.ToString(StringResolver.Decode(344087009), LengthConversion.InvariantFormat);
  }

  /// <summary>
  /// Input is feet and output is meters, with no explicit format string; 1 ft gives "0.3048".
  /// </summary>
  public static string FormatMeters(double a) => LengthConversion.FeetToMeters(a).ToString(LengthConversion.InvariantFormat);

  public static Bounds2D SegmentToMeters(Bounds2D a)
  {
    Bounds2D box = new Bounds2D();
    box.Min = LengthConversion.PointToMeters(a.Min);
    box.Max = LengthConversion.PointToMeters(a.Max);
    return box;
  }

  public static Double2 PointToMeters(Double2 a) => a * 0.3048;

  public static Vector3D ScaleVector(Vector3D a, double b)
  {
    return new Vector3D(a.X * b, a.Y * b, a.Z * b);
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
