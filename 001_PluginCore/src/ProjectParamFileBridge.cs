/*
 * Holds small geometry and unit helpers. StringPair and FxSlotHolder are plain data holders.
 * UnitConversion maps points between world and sketch-plane coordinates, converts between feet and
 * metres at 0.3048 m per foot, and formats and parses numbers with one fixed culture's number
 * format. The point formatters join X, Y and Z with one separator string. ParseXYZ splits its
 * input on spaces, reads the values as metres and returns feet, and FormatXYZMetric converts feet
 * to metres before formatting.
 */
using System;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

public struct StringPair
{
	public string First;

	public string Second;

	public StringPair(string first, string second)
	{
		this.First = first;
		this.Second = second;
	}
}

public sealed class FxSlotHolder
{
	public FxSlotHolder()
	{
		// Slots starts with three elements, each holding the default value of PointD.
		this.Slots = new PointD[3];
	}

	public PointD[] Slots;
}

public sealed class UnitConversion
{
	/// <summary>
	/// Takes the dot products of (point − origin) with XVec, YVec and Normal, so z is the distance
	/// off the plane when the axes are unit length and orthogonal. For example, origin (1,0,0) with
	/// the standard axes maps the point (3,2,5) to (2,2,5).
	/// </summary>
	public static XYZ ToPlaneCoordinates(SketchPlane plane, XYZ point)
	{
		XYZ origin = plane.GetPlane().Origin;
		XYZ xVec = plane.GetPlane().XVec;
		XYZ yVec = plane.GetPlane().YVec;
		XYZ normal = plane.GetPlane().Normal;
		XYZ offset = point.Subtract(origin);
		double x = offset.X * xVec.X + offset.Y * xVec.Y + offset.Z * xVec.Z;
		double y = offset.X * yVec.X + offset.Y * yVec.Y + offset.Z * yVec.Z;
		double z = offset.X * normal.X + offset.Y * normal.Y + offset.Z * normal.Z;
		return new XYZ(x, y, z);
	}

	public static XYZ ToWorld(SketchPlane plane, XYZ point)
	{
		XYZ origin = plane.GetPlane().Origin;
		XYZ xVec = plane.GetPlane().XVec;
		XYZ yVec = plane.GetPlane().YVec;
		XYZ normal = plane.GetPlane().Normal;
		return UnitConversion.ApplyPlaneTransform(origin, xVec, yVec, normal, point);
	}

	/// <summary>
	/// Computes origin + x·XVec + y·YVec + z·Normal, which undoes ToPlaneCoordinates for
	/// orthonormal axes. With origin (1,0,0) and the standard axes, (2,2,5) maps back to (3,2,5).
	/// </summary>
	public static XYZ ApplyPlaneTransform(XYZ origin, XYZ xVec, XYZ yVec, XYZ normal, XYZ point)
	{
		double x = point.X * xVec.X + point.Y * yVec.X + point.Z * normal.X + origin.X;
		double y = point.X * xVec.Y + point.Y * yVec.Y + point.Z * normal.Y + origin.Y;
		double z = point.X * xVec.Z + point.Y * yVec.Z + point.Z * normal.Z + origin.Z;
		return new XYZ(x, y, z);
	}

	public static double ConvertFeetToMetres(double feet)
	{
		return 0.3048 * feet;
	}

	public static double ConvertMetresToFeet(double metres)
	{
		return metres / 0.3048;
	}

	public static XYZ ConvertFeetToMetres(XYZ point)
	{
		return point.Multiply(0.3048);
	}

	public static XYZ ConvertMetresToFeet(XYZ point)
	{
		// 3.280839895013123 is 1/0.3048, so this matches the division form up to rounding.
		return point.Multiply(3.280839895013123);
	}

	public static Vector3 ConvertFeetToMetres(Vector3 vector)
	{
		return vector * 0.3048;
	}

	public static Vector3 ConvertMetresToFeet(Vector3 vector)
	{
		return vector * 3.280839895013123;
	}

	public static string FormatUV(UV uv)
	{
		double u = uv.U;
		double v = uv.V;
		return u.ToString(ResourceStrings.hws(445973517), UnitConversion.NumberFormat) + ResourceStrings.hws(445982938) + v.ToString(ResourceStrings.hws(445973517), UnitConversion.NumberFormat);
	}

	public static string FormatXYZ(XYZ point)
	{
		string[] array = new string[5];
		double x = point.X;
		array[0] = x.ToString(ResourceStrings.hws(445973517), UnitConversion.NumberFormat);
		array[1] = ResourceStrings.hws(445982938);
		double y = point.Y;
		array[2] = y.ToString(ResourceStrings.hws(445973517), UnitConversion.NumberFormat);
		array[3] = ResourceStrings.hws(445982938);
		double z = point.Z;
		array[4] = z.ToString(ResourceStrings.hws(445973517), UnitConversion.NumberFormat);
		return string.Concat(array);
	}

	public static XYZ ParseXYZ(string text)
	{
		// Needs at least three space-separated numbers in metres. Fewer parts throw
		// IndexOutOfRangeException, and a doubled space gives an empty part that double.Parse
		// rejects. For example, "0.3048 0 0" gives (1,0,0) in feet.
		string[] array = text.Split(new char[]
		{
			' '
		});
		double x = UnitConversion.ConvertMetresToFeet(double.Parse(array[0], UnitConversion.NumberFormat));
		double y = UnitConversion.ConvertMetresToFeet(double.Parse(array[1], UnitConversion.NumberFormat));
		double z = UnitConversion.ConvertMetresToFeet(double.Parse(array[2], UnitConversion.NumberFormat));
		return new XYZ(x, y, z);
	}

	public static string FormatXYZMetric(XYZ point)
	{
		point = UnitConversion.ConvertFeetToMetres(point);
		string[] array = new string[5];
		double x = point.X;
		array[0] = x.ToString(ResourceStrings.hws(445994805), UnitConversion.NumberFormat);
		array[1] = ResourceStrings.hws(445982938);
		double y = point.Y;
		array[2] = y.ToString(ResourceStrings.hws(445994805), UnitConversion.NumberFormat);
		array[3] = ResourceStrings.hws(445982938);
		double z = point.Z;
		array[4] = z.ToString(ResourceStrings.hws(445994805), UnitConversion.NumberFormat);
		return string.Concat(array);
	}

	public static string FormatDoubleMetric(double feet)
	{
		// Uses the default numeric format, not the fixed format strings used above.
		return UnitConversion.ConvertFeetToMetres(feet).ToString(UnitConversion.NumberFormat);
	}

	/// <summary>
	/// Copies Min into jzo and Max into jzp as raw U and V values, with no unit conversion.
	/// </summary>
	public static BoundingBox ToInternalBoundingBox(BoundingBoxUV box)
	{
		return new BoundingBox
		{
			jzo = new BuildOptions(box.Min.U, box.Min.V),
			jzp = new BuildOptions(box.Max.U, box.Max.V)
		};
	}

	public static BoundingBoxUV ConvertBoundingBoxUVToMetres(BoundingBoxUV box)
	{
		return new BoundingBoxUV
		{
			Min = UnitConversion.ConvertUVToMetres(box.Min),
			Max = UnitConversion.ConvertUVToMetres(box.Max)
		};
	}

	public static BoundingBoxXYZ ConvertBoundingBoxXYZToMetres(BoundingBoxXYZ box)
	{
		// Copies the transform so the input box is left unchanged. Only the origin and Min/Max are
		// scaled to metres; the basis vectors are kept as they are.
		BoundingBoxXYZ result = new BoundingBoxXYZ
		{
			Transform = new Transform(box.Transform)
		};
		result.Transform.Origin = UnitConversion.ConvertFeetToMetres(box.Transform.Origin);
		result.Min = UnitConversion.ConvertFeetToMetres(box.Min);
		result.Max = UnitConversion.ConvertFeetToMetres(box.Max);
		return result;
	}

	public static UV ConvertUVToMetres(UV uv)
	{
		return uv.Multiply(0.3048);
	}

	/// <summary>
	/// Every parse and format call here shares this, so the results do not depend on the thread's
	/// culture. Passing false ignores user overrides of that culture.
	/// </summary>
	public static NumberFormatInfo NumberFormat = new CultureInfo(ResourceStrings.hws(445998880), false).NumberFormat;
}
