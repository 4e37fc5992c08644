/*
 * Models an oriented box as a center plus three half-axis vectors, so each dimension is twice an
 * axis length. GetMax and GetMin project the eight corners onto a normalized direction and keep
 * the largest or smallest dot product. GetExtent subtracts the two to give the box's thickness
 * along that direction.
 */
using System;

internal sealed class BoundingBox
{
	public BoundingBox(Vector3D origin, Vector3D xAxis, Vector3D yAxis, Vector3D zAxis)
	{
		this.origin = origin;
		this.xAxis = xAxis;
		this.yAxis = yAxis;
		this.zAxis = zAxis;
	}

	public double Width
	{
		get
		{
			return 2d * this.xAxis.Length();
		}
	}

	public double Height
	{
		get
		{
			return 2d * this.yAxis.Length();
		}
	}

	public double GetDepth()
	{
		return 2d * this.zAxis.Length();
	}

	public double GetExtent(Vector3D direction)
	{
		// Example: center at zero, half-axes (1,0,0), (0,2,0), (0,0,3) and direction (0,0,5). The
		// direction normalizes to (0,0,1), so max is 3, min is -3 and the extent is 6.
		return this.GetMax(direction) - this.GetMin(direction);
	}

	public double GetMax(Vector3D direction)
	{
		// Normalizing makes results independent of the direction's length; a zero vector's
		// behaviour depends on Vector3D.Normalize.
		direction = direction.Normalize();
		double max = double.NegativeInfinity;
		foreach (Vector3D corner in this.GetCorners())
		{
			max = Math.Max(max, direction.Dot(corner));
		}
		return max;
	}

	public double GetMin(Vector3D direction)
	{
		direction = direction.Normalize();
		double min = double.PositiveInfinity;
		foreach (Vector3D corner in this.GetCorners())
		{
			min = Math.Min(min, direction.Dot(corner));
		}
		return min;
	}

	private Vector3D[] GetCorners()
	{
		// Every sign combination of the three half-axes appears once, so the eight entries are the
		// box corners in no particular order.
		return new Vector3D[]
		{
			this.origin + this.xAxis + this.yAxis + this.zAxis,
			this.origin - this.xAxis + this.yAxis + this.zAxis,
			this.origin - this.xAxis - this.yAxis + this.zAxis,
			this.origin - this.xAxis - this.yAxis - this.zAxis,
			this.origin + this.xAxis - this.yAxis - this.zAxis,
			this.origin + this.xAxis + this.yAxis - this.zAxis,
			this.origin - this.xAxis + this.yAxis - this.zAxis,
			this.origin + this.xAxis - this.yAxis + this.zAxis
		};
	}

	public readonly Vector3D origin;

	public readonly Vector3D xAxis;

	public readonly Vector3D yAxis;

	public readonly Vector3D zAxis;
}
