using System.Collections.Generic;

/// <summary>
/// Checks and builds points, transforms and rectangular bounds.
/// </summary>
internal sealed class GeometryHelpers
{
	/// <summary>
	/// True for NaN and both infinities.
	/// </summary>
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
	/// An empty list returns a box from the default constructor.
	/// </summary>
	public static BoundingBox4 ToPolyline(List<Double2> points)
	{
		BoundingBox4 bounds = new BoundingBox4();
		foreach (Double2 point in points)
		{
			bounds.ExpandToInclude(point);
		}
		return bounds;
	}

	public static BoundingBox4 MakeBounds(double x, double y, double width, double height)
	{
		Double2 start = new Double2(x, y);
		// Negative width or height puts the second corner below or left of the first.
		return new BoundingBox4(start, new Double2(x + width, y + height));
	}

	/// <summary>
	/// Only the two corners are mapped, so under rotation the result need not enclose the rotated
	/// rectangle.
	/// </summary>
	public static BoundingBox4 TransformSegment(BoundingBox4 bounds, AffineTransform transform)
	{
		Double2 min = transform.Transform(bounds.Min);
		return new BoundingBox4(min, transform.Transform(bounds.Max));
	}
}
