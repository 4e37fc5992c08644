/*
 * Converts Revit geometry between feet and meters, maps points into and out of a sketch plane's
 * local frame, and formats or parses coordinates as text. Every formatting and parsing method
 * reads the shared NumberFormat, so text produced here is not shaped by the machine's regional
 * settings. ParseXYZ reads meter values and returns feet, and FormatXYZInMeters converts feet to
 * meters before writing.
 */
using System;

using Autodesk.Revit.DB;


public sealed class UnitConversion
{
    /// <summary>
    /// Passing false to CultureInfo makes it ignore the user's overrides of that culture's
    /// settings.
    /// </summary>
    public static System.Globalization.NumberFormatInfo NumberFormat = new System.Globalization.CultureInfo(StringResolver.Decode(344091124), false).NumberFormat;

    /// <summary>
    /// Each output coordinate is the dot product of the point's offset from the plane origin with
    /// one plane axis. Example: origin (1,0,0), XVec (0,1,0), point (1,2,0) gives offset (0,2,0)
    /// and x = 2.
    /// </summary>
    public static XYZ ToPlaneCoordinates(SketchPlane sketchPlane, XYZ point)
    {
        XYZ origin = sketchPlane.GetPlane().Origin;
        XYZ xAxis = sketchPlane.GetPlane().XVec;
        XYZ yAxis = sketchPlane.GetPlane().YVec;
        XYZ normal = sketchPlane.GetPlane().Normal;
        XYZ offset = point.Subtract(origin);
        double x = offset.X * xAxis.X + offset.Y * xAxis.Y + offset.Z * xAxis.Z;
        double y = offset.X * yAxis.X + offset.Y * yAxis.Y + offset.Z * yAxis.Z;
        double z = offset.X * normal.X + offset.Y * normal.Y + offset.Z * normal.Z;
        return new XYZ(x, y, z);
    }

    /// <summary>
    /// With orthonormal plane axes, this undoes ToPlaneCoordinates.
    /// </summary>
    public static XYZ FromPlaneCoordinates(SketchPlane sketchPlane, XYZ point)
    {
        XYZ origin = sketchPlane.GetPlane().Origin;
        XYZ xAxis = sketchPlane.GetPlane().XVec;
        XYZ yAxis = sketchPlane.GetPlane().YVec;
        XYZ normal = sketchPlane.GetPlane().Normal;
        return ComposePoint(origin, xAxis, yAxis, normal, point);
    }

    /// <summary>
    /// Computes origin + X·xAxis + Y·yAxis + Z·zAxis. With the frame above, (2,0,0) becomes
    /// (1,2,0).
    /// </summary>
    public static XYZ ComposePoint(XYZ origin, XYZ xAxis, XYZ yAxis, XYZ zAxis, XYZ point)
    {
        double x = point.X * xAxis.X + point.Y * yAxis.X + point.Z * zAxis.X + origin.X;
        double y = point.X * xAxis.Y + point.Y * yAxis.Y + point.Z * zAxis.Y + origin.Y;
        double z = point.X * xAxis.Z + point.Y * yAxis.Z + point.Z * zAxis.Z + origin.Z;
        return new XYZ(x, y, z);
    }

    public static double FeetToMeters(double value)
    {
        // Example: 10 ft × 0.3048 = 3.048 m.
        double factor = 0.3048;
        return factor * value;
    }

    public static double MetersToFeet(double value)
    {
        return value / 0.3048;
    }

    public static XYZ FeetToMeters(XYZ value)
    {
        return value.Multiply(0.3048);
    }

    public static XYZ MetersToFeet(XYZ value)
    {
        // 3.280839895013123 is 1 / 0.3048, so this matches the division in MetersToFeet(double).
        return value.Multiply(3.280839895013123);
    }

    public static Vector3D FeetToMeters(Vector3D value)
    {
        return value * 0.3048;
    }

    public static Vector3D MetersToFeet(Vector3D value)
    {
        return value * 3.280839895013123;
    }

    public static string FormatUV(Autodesk.Revit.DB.UV value)
    {
        // The value is written as is, in feet, with no unit conversion.
        string u = value.U.ToString(StringResolver.Decode(344066777), NumberFormat);
        string separator = StringResolver.Decode(344073742);
        return u + separator + value.V.ToString(StringResolver.Decode(344066777), NumberFormat);
    }

    public static string FormatXYZ(XYZ value)
    {
        string[] parts = new string[5];
        parts[0] = value.X.ToString(StringResolver.Decode(344066777), NumberFormat);
        parts[1] = StringResolver.Decode(344073742);
        parts[2] = value.Y.ToString(StringResolver.Decode(344066777), NumberFormat);
        parts[3] = StringResolver.Decode(344073742);
        parts[4] = value.Z.ToString(StringResolver.Decode(344066777), NumberFormat);
        return string.Concat(parts);
    }

    /// <summary>
    /// The text must hold at least three meter values separated by single spaces, and parts after
    /// the third are ignored. Fewer parts throw, and so do doubled spaces, because they leave an
    /// empty part that double.Parse rejects.
    /// </summary>
    public static XYZ ParseXYZ(string text)
    {
        string[] parts = text.Split(' ');
        double x = MetersToFeet(double.Parse(parts[0], NumberFormat));
        double y = MetersToFeet(double.Parse(parts[1], NumberFormat));
        double z = MetersToFeet(double.Parse(parts[2], NumberFormat));
        return new XYZ(x, y, z);
    }

    public static string FormatXYZInMeters(XYZ value)
    {
        value = FeetToMeters(value);
        string[] parts = new string[5];
        // This uses a different format string from FormatXYZ.
        parts[0] = value.X.ToString(StringResolver.Decode(344087009), NumberFormat);
        parts[1] = StringResolver.Decode(344073742);
        parts[2] = value.Y.ToString(StringResolver.Decode(344087009), NumberFormat);
        parts[3] = StringResolver.Decode(344073742);
        parts[4] = value.Z.ToString(StringResolver.Decode(344087009), NumberFormat);
        return string.Concat(parts);
    }

    public static string FormatMeters(double value)
    {
        return FeetToMeters(value).ToString(NumberFormat);
    }

    /// <summary>
    /// Copies U and V with no unit conversion.
    /// </summary>
    public static Bounds2D ToUVBounds(Autodesk.Revit.DB.BoundingBoxUV bounds)
    {
        Bounds2D result = new Bounds2D();
        result.Min = new Double2(bounds.Min.U, bounds.Min.V);
        result.Max = new Double2(bounds.Max.U, bounds.Max.V);
        return result;
    }

    public static BoundingBoxUV FeetToMeters(BoundingBoxUV bounds)
    {
        BoundingBoxUV result = new BoundingBoxUV();
        result.Min = FeetToMeters(bounds.Min);
        result.Max = FeetToMeters(bounds.Max);
        return result;
    }

    public static BoundingBoxXYZ FeetToMeters(BoundingBoxXYZ bounds)
    {
        // The transform is copied, so the input box is left unchanged.
        BoundingBoxXYZ result = new BoundingBoxXYZ()
        {
            Transform = new Transform(bounds.Transform)
        };
        // Only the origin is scaled. The basis vectors are unitless directions and stay as they
        // are.
        XYZ origin = FeetToMeters(bounds.Transform.Origin);
        result.Transform.Origin = origin;
        result.Min = FeetToMeters(bounds.Min);
        result.Max = FeetToMeters(bounds.Max);
        return result;
    }

    public static UV FeetToMeters(Autodesk.Revit.DB.UV value)
    {
        return value.Multiply(0.3048);
    }

}

internal static class ConversionExtensions
{
    /// <summary>
    /// Copies each component with no unit conversion.
    /// </summary>
    public static Vector3D ToVector3D(this XYZ point)
    {
        double x = point.X;
        double y = point.Y;
        return new Vector3D(x, y, point.Z);
    }

    public static XYZ ToXYZ(this Vector3D vector)
    {
        double x = vector.X;
        double y = vector.Y;
        return new XYZ(x, y, vector.Z);
    }

}
