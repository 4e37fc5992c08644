using System;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class RevitUnits
{
	/// <summary>
	/// A fixed en-US format gives a '.' decimal separator whatever the user's culture.
	/// </summary>
	public static NumberFormatInfo NumberFormat = new CultureInfo("en-US", false).NumberFormat;

	/// <summary>
	/// Projects onto the plane axes by dot products; this is correct only when XVec, YVec and
	/// Normal are orthonormal.
	/// </summary>
	public static XYZ ToPlaneLocal(SketchPlane sketchPlane, XYZ v)
	{
		XYZ planeOrigin = sketchPlane.GetPlane().Origin;
		XYZ planeX = sketchPlane.GetPlane().XVec;
		XYZ planeY = sketchPlane.GetPlane().YVec;
		XYZ planeZ = sketchPlane.GetPlane().Normal;
		XYZ vec = v.Subtract(planeOrigin);
		double x = vec.X * planeX.X + vec.Y * planeX.Y + vec.Z * planeX.Z;
		double y = vec.X * planeY.X + vec.Y * planeY.Y + vec.Z * planeY.Z;
		double z = vec.X * planeZ.X + vec.Y * planeZ.Y + vec.Z * planeZ.Z;
		return new XYZ(x, y, z);
	}

	public static XYZ FromPlaneLocal(SketchPlane s, XYZ v)
	{
		XYZ o = s.GetPlane().Origin;
		XYZ x = s.GetPlane().XVec;
		XYZ y = s.GetPlane().YVec;
		XYZ z = s.GetPlane().Normal;
		return FromPlaneLocal(o, x, y, z, v);
	}

	/// <summary>
	/// The inverse of ToPlaneLocal for orthonormal axes: origin + v.X*x + v.Y*y + v.Z*z.
	/// </summary>
	public static XYZ FromPlaneLocal(XYZ origin, XYZ x, XYZ y, XYZ z, XYZ v)
	{
		double xx = v.X * x.X + v.Y * y.X + v.Z * z.X + origin.X;
		double yy = v.X * x.Y + v.Y * y.Y + v.Z * z.Y + origin.Y;
		double zz = v.X * x.Z + v.Y * y.Z + v.Z * z.Z + origin.Z;
		XYZ ret = new XYZ(xx, yy, zz);
		return ret;
	}

	/// Converts a value in feet to metres
	public static double FeetToMeters(double feet)
		=> 0.3048 * feet;

	/// <summary>
	/// One international foot is 0.3048 m exactly; 3.280839895013123 is 1/0.3048.
	/// </summary>
	public static double MetersToFeet(double metres)
		=> metres / 0.3048;

	/// Converts a vector in feet to metres
	public static XYZ FeetToMeters(XYZ v)
		=> v.Multiply(0.3048);

	/// Converts a vector in metres to feet
	public static XYZ MetersToFeet(XYZ v)
		=> v.Multiply(3.280839895013123);

	/// Converts a vector in feet to metres
	public static Vector3D FeetToMeters(Vector3D v)
		=> v * 0.3048;

	/// Converts a vector in metres to feet
	public static Vector3D MetersToFeet(Vector3D v)
		=> v * 3.280839895013123;

	// toString
	public static string FormatUV(UV v)
		=> v.U.ToString("F5", NumberFormat) + " " + v.V.ToString("F5", NumberFormat);

	public static string FormatXYZ(XYZ v)
		=> v.X.ToString("F5", NumberFormat) + " " + v.Y.ToString("F5", NumberFormat) + " " + v.Z.ToString("F5", NumberFormat);

	/// <summary>
	/// Expects three metre values separated by single spaces and returns feet. Fewer parts throw
	/// IndexOutOfRangeException, and doubled spaces make empty parts that fail to parse.
	/// </summary>
	public static XYZ ParseXYZ(String s)
	{
		string[] coordStrs = s.Split(' ');
		double x = MetersToFeet(double.Parse(coordStrs[0], NumberFormat));
		double y = MetersToFeet(double.Parse(coordStrs[1], NumberFormat));
		double z = MetersToFeet(double.Parse(coordStrs[2], NumberFormat));
		XYZ ret = new XYZ(x, y, z);
		return ret;
	}

	public static string FormatXYZInMeters(XYZ v)
	{
		v = FeetToMeters(v);
		return v.X.ToString("F3", NumberFormat) + " " + v.Y.ToString("F3", NumberFormat) + " " + v.Z.ToString("F3", NumberFormat);
	}

	/// <summary>
	/// Uses the shortest round-trip format, not a fixed number of decimals.
	/// </summary>
	public static string FormatLength(double v)
		=> FeetToMeters(v).ToString(NumberFormat);

	/// Converts a Revit structure BoundingBoxUV to a 2d bounding box
	public static Bounds2D ToBounds2D(BoundingBoxUV b)
	{
		Bounds2D bounds = new Bounds2D();
		bounds.Min = new Vector2D2(b.Min.U, b.Min.V);
		bounds.Max = new Vector2D2(b.Max.U, b.Max.V);
		return bounds;
	}

	/// Converts from a Revit structure BoundingBoxUV in feet to metres
	public static BoundingBoxUV FeetToMeters(BoundingBoxUV i)
	{
		BoundingBoxUV o = new BoundingBoxUV();
		o.Min = FeetToMeters(i.Min);
		o.Max = FeetToMeters(i.Max);
		return o;
	}

	/// Converts from a Revit structure BoundingBoxXYZ to metres
	public static BoundingBoxXYZ FeetToMeters(BoundingBoxXYZ i)
	{
		BoundingBoxXYZ o = new BoundingBoxXYZ();
		// Only the translation of the transform is scaled; the rotation is copied unchanged.
		o.Transform = new Transform(i.Transform);
		o.Transform.Origin = FeetToMeters(i.Transform.Origin);
		o.Min = FeetToMeters(i.Min);
		o.Max = FeetToMeters(i.Max);
		return o;
	}

	/// Converts from a Revit structure UV point in feet to metres
	public static UV FeetToMeters(UV i)
		=> i.Multiply(0.3048);
}
