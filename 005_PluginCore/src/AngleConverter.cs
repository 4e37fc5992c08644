/*
 * Extension methods copy X, Y and Z between Revit XYZ points and Point3D values.
 */
using Autodesk.Revit.DB;

internal static class AngleConverter
{
	public static Point3D ToInternal(this XYZ xyz)
	{
		return new Point3D(xyz.X, xyz.Y, xyz.Z);
	}

	public static XYZ ToRevit(this Point3D point)
	{
		return new XYZ(point.X, point.Y, point.Z);
	}
}
