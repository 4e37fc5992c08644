using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 定义二维范围（矩形形体）
/// </summary>
public sealed class Bounds2D : ICloneable
{
	/// <summary>
	/// Starts inverted (Min at MaxValue, Max at MinValue) so the first ExpandToInclude sets both
	/// corners to that point; until then IsNormalized is false.
	/// </summary>
	public Double2 Min = new Double2(float.MaxValue, float.MaxValue);
	public Double2 Max = new Double2(float.MinValue, float.MinValue);
	#region " Constructors 构造函数"

	public Bounds2D()
	{
	}

	/// <summary>
	/// 从字符串解析范围界限。
	/// </summary>
	/// <param name="text"></param>
	public Bounds2D(string text)
	{
		// Expects four numbers in the order minX, minY, maxX, maxY. Separators may be spaces or
		// commas, and empty parts between adjacent separators are skipped.
		string[] parts = text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
		Min.X = double.Parse(parts[0], NumberFormats.Invariant);
		Min.Y = double.Parse(parts[1], NumberFormats.Invariant);
		Max.X = double.Parse(parts[2], NumberFormats.Invariant);
		Max.Y = double.Parse(parts[3], NumberFormats.Invariant);
	}

	public Bounds2D(Double2 min, Double2 max)
	{
		// Copies the coordinates so this box does not share the caller's points.
		Min = new Double2(min.X, min.Y);
		Max = new Double2(max.X, max.Y);
	}

	#endregion
	#region " Methods定义方法"

	//获取范围界限的中点。
	public Double2 Center()
	{
		// Example: Min (0,0) and Max (4,2) give centre (2,1). On a box that was never expanded,
		// the sum is MaxValue + MinValue, which is zero.
		return (Min + Max) * 0.5;
	}

	/// <summary>
	/// 获取范围界限的宽。
	/// </summary>
	/// <returns>范围的宽。</returns>
	public Double2 Size()
	{
		double Dx = Max.X - Min.X;
		double Dy = Max.Y - Min.Y;
		return new Double2(Dx, Dy);
	}


	//判断范围界限是否有效。
	public bool IsNormalized()
	{
		if (Min.X <= Max.X)
			return Min.Y <= Max.Y;
		return false;
	}

	//返回字符串值。
	public override string ToString()
	{
		// Output joins values with " ," and so reads "1 ,2 ,3 ,4". Passing it back to the string
		// constructor skips the empty parts between separators.
		return Min.X.ToString("0.######", NumberFormats.Invariant) + " ," + Min.Y.ToString("0.######", NumberFormats.Invariant) + " ," + Max.X.ToString("0.######", NumberFormats.Invariant)+" ," + Max.Y.ToString("0.######", NumberFormats.Invariant);
	}

	//返回不依赖区域设置的字符串值。
	public string ToInvariantString()
	{
		string format = StringResolver.Decode(344069722);
		return Min.X.ToString(format, NumberFormats.Invariant) + " ," + Min.Y.ToString(format, NumberFormats.Invariant) + " ," + Max.X.ToString(format, NumberFormats.Invariant) + " ," + Max.Y.ToString(format, NumberFormats.Invariant);
	}

	/// <summary>
	/// 合并两个区域界限。
	/// </summary>
	/// <param name="b"></param>
	public void ExpandToInclude(Bounds2D b)
	{
		// Union of both boxes. An unexpanded argument leaves this box unchanged, because its
		// inverted corners never win Min or Max.
		Min.X = Math.Min(Min.X, b.Min.X);
		Min.Y = Math.Min(Min.Y, b.Min.Y);
		Max.X = Math.Max(Max.X, b.Max.X);
		Max.Y = Math.Max(Max.Y, b.Max.Y);
	}

	public void ExpandToInclude(Double2 p)
	{
		// Example: a box from (0,0) to (1,1) grown by point (3,-2) becomes (0,-2) to (3,1).
		Min.X = Math.Min(Min.X, p.X);
		Max.X = Math.Max(Max.X, p.X);
		Min.Y = Math.Min(Min.Y, p.Y);
		Max.Y = Math.Max(Max.Y, p.Y);
	}
	public void ExpandToInclude(double X, double Y)
	{
		Min.X = Math.Min(Min.X, X);
		Max.X = Math.Max(Max.X, X);
		Min.Y = Math.Min(Min.Y, Y);
		Max.Y = Math.Max(Max.Y, Y);
	}
	public void ExpandToInclude(IEnumerable<Double2> points)
	{
		foreach (var p in points)
		{
			ExpandToInclude(p);
		}
	}

	/// <summary>
	/// 判断是否重叠。
	/// </summary>
	/// <param name="b"></param>
	/// <returns></returns>
	public bool Intersects(Bounds2D b)
	{
		// Strict comparisons, so boxes that only share an edge or a corner do not intersect.
		if (Min.X < b.Max.X && Max.X > b.Min.X)
		{
			return Min.Y < b.Max.Y 
				&& Max.Y > b.Min.Y;
		}
		return false;
	}

	/// <summary>
	/// 计算两个区域界限的重叠部分。
	/// </summary>
	/// <param name="a">区域界限a。</param>
	/// <param name="b">区域界限b。</param>
	/// <returns>重叠部分区域界限。</returns>
	public static Bounds2D Intersection(Bounds2D a, Bounds2D b)
	{
		// Does not check for overlap. Disjoint inputs give a box with Min greater than Max, which
		// IsNormalized reports as false.
		Bounds2D rb = new Bounds2D(new Double2(Math.Max(a.Min.X, b.Min.X), Math.Max(a.Min.Y, b.Min.Y)), new Double2(Math.Min(a.Max.X, b.Max.X), Math.Min(a.Max.Y, b.Max.Y)));
		return rb;
	}

	/// <summary>
	/// 判断是否包含了。
	/// </summary>
	/// <param name="b"></param>
	/// <returns></returns>
	public bool Contains(Bounds2D b)
	{
		// Inclusive comparisons: a box contains itself, and shared edges count as inside.
		if (Min.X <= b.Min.X && Max.X >= b.Max.X)
		{
			return Min.Y <= b.Min.Y 
				&& Max.Y >= b.Max.Y;
		}
		return false;
	}

	/// <summary>
	/// 测试某一点是否位于区域界限。
	/// </summary>
	/// <param name="p"></param>
	/// <returns></returns>
	public bool Contains(Double2 p)
	{
		if (p.X >= Min.X)
		{
			return p.X <= Max.X 
				&& (p.Y >= Min.Y && p.Y <= Max.Y);
		}
		return false;
	}

	/// <summary>
	/// 克隆。
	/// </summary>
	public Bounds2D Copy()
	{
		Bounds2D b = new Bounds2D();
		// Assigns the point values directly and does not go through the copying constructor.
		b.Max = Max;
		b.Min = Min;
		return b;
	}
	#endregion

	object ICloneable.Clone() { return Copy(); }
}
