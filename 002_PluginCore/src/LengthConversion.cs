/*
 * Converts lengths, vectors, points and bounds between feet and meters by the factor 0.3048. It
 * formats values as text with one fixed culture's number format, and parses a three-part meter
 * string back to feet. Formatting and parsing share InvariantFormat, so their output does not
 * depend on the machine's current culture.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
[ComVisible(false)]
public static class LengthConversion
{
  /// <summary>
  /// The culture is built with user overrides disabled. The field is public and writable, and every
  /// format and parse method here reads it.
  /// </summary>
  public static NumberFormatInfo InvariantFormat = new CultureInfo(StringResolver.Decode(344091124), false).NumberFormat;

  public static double FeetToMeters(double feet) => 0.3048 * feet;

  public static double MetersToFeet(double meters) => meters / 0.3048;

  public static Vector3D VectorToMeters(Vector3D vector) => vector * 0.3048;

  /// <summary>
  /// 3.280839895013123 is 1 / 0.3048, so this undoes VectorToMeters.
  /// </summary>
  public static Vector3D VectorToFeet(Vector3D vector) => vector * 3.280839895013123;

  public static string FormatPoint(Double2 point)
  {
    return point.X.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + point.Y.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat);
  }

  public static string FormatVector(Vector3D vector)
  {
    return vector.X.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + vector.Y.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + vector.Z.ToString(StringResolver.Decode(344066777), LengthConversion.InvariantFormat);
  }

  public static Vector3D ParseVector(string text)
  {
    // Splits on single spaces and reads the first three tokens as meters, converting each to feet.
    // Extra tokens are ignored and fewer than three throw. Example: "1 2 3" gives about (3.281,
    // 6.562, 9.843).
    string[] strArray = text.Split(' ');
    return new Vector3D(LengthConversion.MetersToFeet(double.Parse(strArray[0], LengthConversion.InvariantFormat)), LengthConversion.MetersToFeet(double.Parse(strArray[1], LengthConversion.InvariantFormat)), LengthConversion.MetersToFeet(double.Parse(strArray[2], LengthConversion.InvariantFormat)));
  }

  public static string FormatVectorInMeters(Vector3D vector)
  {
    vector = LengthConversion.VectorToMeters(vector);
    return vector.X.ToString(StringResolver.Decode(344087009), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + vector.Y.ToString(StringResolver.Decode(344087009), LengthConversion.InvariantFormat) + StringResolver.Decode(344073742) + vector.Z.ToString(StringResolver.Decode(344087009), LengthConversion.InvariantFormat);
  }

  /// <summary>
  /// Uses the default numeric format, unlike the other formatters.
  /// </summary>
  public static string FormatMeters(double feet) => LengthConversion.FeetToMeters(feet).ToString(LengthConversion.InvariantFormat);

  public static Bounds2D SegmentToMeters(Bounds2D bounds)
  {
    Bounds2D box = new Bounds2D();
    box.Min = LengthConversion.PointToMeters(bounds.Min);
    box.Max = LengthConversion.PointToMeters(bounds.Max);
    return box;
  }

  public static Double2 PointToMeters(Double2 point) => point * 0.3048;

  public static Vector3D ScaleVector(Vector3D vector, double factor)
  {
    return new Vector3D(vector.X * factor, vector.Y * factor, vector.Z * factor);
  }

  /// <summary>
  /// If min exceeds max, a value below min returns min and is never compared with max.
  /// </summary>
  public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
  {
    // Example: 5.Clamp(0, 3) passes the min test, then exceeds max and returns 3.
    if (value.CompareTo(min) < 0)
      return min;
    return value.CompareTo(max) > 0 ? max : value;
  }
}
