/*
 * Static geometry helpers: NaN and infinity checks, an identity transform, and Bounds2D values
 * built from points, from an origin and size, or from two transformed corners.
 */
using System.Collections.Generic;

internal sealed class GeometryHelpers
{
	public static bool IsNonFinite(double value)
	{
		if (double.IsInfinity(value))
		{
			return true;
		}
		return double.IsNaN(value);
	}

	public static bool IsNonFinite(Double2 point)
	{
		if (IsNonFinite(point.X))
		{
			return true;
		}
		return IsNonFinite(point.Y);
	}

	public static AffineTransform NewIdentityTransform()
	{
		AffineTransform transform = new AffineTransform();
		transform.SetIdentity();
		return transform;
	}

	/// <summary>
	/// Expands a new Bounds2D by each point in turn; an empty list returns the Bounds2D exactly as
	/// its constructor leaves it.
	/// </summary>
	public static Bounds2D ToPolyline(List<Double2> points)
	{
		Bounds2D bounds = new Bounds2D();
		foreach (Double2 point in points)
		{
			bounds.ExpandToInclude(point);
		}
		return bounds;
	}

	/// <summary>
	/// Example: (1, 2, 3, 4) gives corners (1, 2) and (4, 6); a negative width or height puts that
	/// Max coordinate below Min.
	/// </summary>
	public static Bounds2D MakeBounds(double x, double y, double width, double height)
	{
		Double2 start = new Double2(x, y);
		return new Bounds2D(start, new Double2(x + width, y + height));
	}

	public static Bounds2D TransformSegment(Bounds2D bounds, AffineTransform transform)
	{
		Double2 min = transform.Transform(bounds.Min);
		return new Bounds2D(min, transform.Transform(bounds.Max));
	}
}
