/*
 * Models one cubic Bézier segment, made of four control points plus a depth, an index and a width.
 * It implements ElementReader's translate, scale, bounding-box, XML and sampling operations for
 * that segment. Instances are built directly, from XML by FromXml, or from split text by
 * ParseCurve. CreateNode bounds the curve through SolveQuadratic, and ToString formats the chords
 * that CollectItems samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed class StatementParser : ElementReader
{
	public Double2[] ControlPoints;

	public double Width;

	public StatementParser(Double2 start, Double2 control1, Double2 control2, Double2 end, int depth, int index, double width)
	{
		this.ControlPoints = new Double2[]
		{
			start, control1, control2, end
		};
		this.Depth = depth;
		this.Index = index;
		this.Width = width;
	}

	/// <summary>
	/// Uses the Bernstein form: t = 0 gives point 0, t = 1 gives point 3, and t = 0.5 gives (P0 +
	/// 3P1 + 3P2 + P3) / 8.
	/// </summary>
	protected Double2 PointAt(double t)
	{
		return this.ControlPoints[0] * (1.0 - t) * (1.0 - t) * (1.0 - t) + this.ControlPoints[1] * 3.0 * (1.0 - t) * (1.0 - t) * t + this.ControlPoints[2] * 3.0 * (1.0 - t) * t * t + this.ControlPoints[3] * t * t * t;
	}

	public override void WriteItem(Double2 offset)
	{
		for (int i = 0; i < 4; i++)
		{
			this.ControlPoints[i] += offset;
		}
	}

	/// <summary>
	/// Scales about the origin; Width is scaled too, whereas WriteItem leaves it unchanged.
	/// </summary>
	public override void WriteNumber(double factor)
	{
		for (int i = 0; i < 4; i++)
		{
			this.ControlPoints[i] *= factor;
		}
		this.Width *= factor;
	}

	/// <summary>
	/// Returns the real roots of a t² + b t + c after dividing all three by the largest coefficient
	/// magnitude and zeroing any below 1e-10. It throws when all three are under 1e-15, or when a
	/// and b both end up zero.
	/// </summary>
	private List<double> SolveQuadratic(double a, double b, double c)
	{
		double num = Math.Abs(a);
		if (num == 0.0 || Math.Abs(b) > num)
		{
			num = Math.Abs(b);
		}
		if (num == 0.0 || Math.Abs(c) > num)
		{
			num = Math.Abs(c);
		}
		if (num < 1E-15)
		{
			throw new Exception(StringTable.Get(-417472000));
		}
		double a2 = a / num;
		if (Math.Abs(a2) < 1E-10)
		{
			a2 = 0.0;
		}
		double b2 = b / num;
		if (Math.Abs(b2) < 1E-10)
		{
			b2 = 0.0;
		}
		double c2 = c / num;
		if (Math.Abs(c2) < 1E-10)
		{
			c2 = 0.0;
		}
		List<double> list = new List<double>();
		if (a2 == 0.0)
		{
			if (b2 == 0.0)
			{
				throw new Exception(StringTable.Get(-417471901));
			}
			list.Add(-c2 / b2);
			return list;
		}
		else
		{
			// Example: 1, -3, 2 scale to 1/3, -1, 2/3, giving discriminant 1/9 and roots 2 and 1;
			// a discriminant within 1e-10 of zero yields a single root.
			double discriminant = b2 * b2 - 4.0 * a2 * c2;
			if (Math.Abs(discriminant) < 1E-10)
			{
				discriminant = 0.0;
			}
			if (discriminant < 0.0)
			{
				return list;
			}
			list.Add((-b2 + Math.Sqrt(discriminant)) / (2.0 * a2));
			if (discriminant > 0.0)
			{
				list.Add((-b2 - Math.Sqrt(discriminant)) / (2.0 * a2));
			}
			return list;
		}
	}

	/// <summary>
	/// Grows box by both end points and by the points where dX/dt or dY/dt vanishes strictly inside
	/// (0, 1), which are the curve's interior extremes on each axis.
	/// </summary>
	public override void CreateNode(BoundingBox2 box)
	{
		box.Include(this.PointAt(0.0));
		box.Include(this.PointAt(1.0));
		// These are the t², t and constant coefficients of the derivative. On an axis where the
		// control points are all equal or evenly spaced, the t² and t terms are zero, so
		// SolveQuadratic throws.
		Double2 lhs = -this.ControlPoints[0] * 3.0 + this.ControlPoints[1] * 9.0 - this.ControlPoints[2] * 9.0 + this.ControlPoints[3] * 3.0;
		Double2 lhs2 = this.ControlPoints[0] * 6.0 - this.ControlPoints[1] * 12.0 + this.ControlPoints[2] * 6.0;
		Double2 rhs = this.ControlPoints[1] * 3.0 - this.ControlPoints[0] * 3.0;
		foreach (double rhs2 in this.SolveQuadratic(lhs.X, lhs2.X, rhs.X))
		{
			if (rhs2 > 0.0 && rhs2 < 1.0)
			{
				box.Include(this.PointAt(rhs2));
			}
		}
		foreach (double rhs3 in this.SolveQuadratic(lhs.Y, lhs2.Y, rhs.Y))
		{
			if (rhs3 > 0.0 && rhs3 < 1.0)
			{
				box.Include(this.PointAt(rhs3));
			}
		}
	}

	/// <summary>
	/// The index attribute is added only when b is true; otherwise XElement skips the null entry.
	/// </summary>
	public override XElement ToXml(bool b)
	{
		return new XElement(StringTable.Get(-417471960), new object[]
		{
			new XAttribute(StringTable.Get(-417471930), this.ControlPoints[0].ToString()),
			new XAttribute(StringTable.Get(-417471915), this.ControlPoints[1].ToString()),
			new XAttribute(StringTable.Get(-417471576), this.ControlPoints[2].ToString()),
			new XAttribute(StringTable.Get(-417471553), this.ControlPoints[3].ToString()),
			new XAttribute(StringTable.Get(-417471986), this.Depth.ToString()),
			new XAttribute(StringTable.Get(-417471566), this.Width),
			b ? new XAttribute(StringTable.Get(-417464890), this.Index.ToString()) : null
		});
	}

	/// <summary>
	/// Adds 50 chords, for t = 0 to 0.98 in steps of 0.02, as end-point pairs with Depth recorded
	/// for each point, so both lists grow by 100. The half-step margin stops rounding in the summed
	/// t from adding a 51st chord.
	/// </summary>
	public override void CollectItems(ref List<Double2> points, ref List<int> depths, BoundingBox2 box)
	{
		double num = 0.02;
		for (double num2 = 0.0; num2 < 1.0 - num / 2.0; num2 += num)
		{
			points.Add(this.PointAt(num2));
			points.Add(this.PointAt(num2 + num));
			depths.Add(this.Depth);
			depths.Add(this.Depth);
		}
	}

	/// <summary>
	/// Depth is optional and stays 0 when it is missing or cannot be parsed; the index comes from
	/// the caller.
	/// </summary>
	internal static StatementParser FromXml(XElement element, int index)
	{
		int num = 0;
		if (element.Attribute(StringTable.Get(-417471986)) != null)
		{
			int.TryParse(element.Attribute(StringTable.Get(-417471986)).Value, out num);
		}
		return new StatementParser(Double2.Parse(element.Attribute(StringTable.Get(-417471930)).Value), Double2.Parse(element.Attribute(StringTable.Get(-417471915)).Value), Double2.Parse(element.Attribute(StringTable.Get(-417471576)).Value), Double2.Parse(element.Attribute(StringTable.Get(-417471553)).Value), num, index, double.Parse(element.Attribute(StringTable.Get(-417471566)).Value, Formats.Invariant));
	}

	/// <summary>
	/// Needs at least 12 fields: field 0 is not read, fields 1-8 are the four points' X and Y, then
	/// come depth, index and width. Only the doubles are parsed with Formats.Invariant.
	/// </summary>
	public static StatementParser ParseCurve(string[] parts)
	{
		double num = double.Parse(parts[1], Formats.Invariant);
		double num2 = double.Parse(parts[2], Formats.Invariant);
		Double2 start = new Double2(num, num2);
		double num3 = double.Parse(parts[3], Formats.Invariant);
		double num4 = double.Parse(parts[4], Formats.Invariant);
		Double2 control1 = new Double2(num3, num4);
		double num5 = double.Parse(parts[5], Formats.Invariant);
		double num6 = double.Parse(parts[6], Formats.Invariant);
		Double2 control2 = new Double2(num5, num6);
		double num7 = double.Parse(parts[7], Formats.Invariant);
		double num8 = double.Parse(parts[8], Formats.Invariant);
		Double2 end = new Double2(num7, num8);
		int num9 = int.Parse(parts[9]);
		int num10 = int.Parse(parts[10]);
		double width = double.Parse(parts[11], Formats.Invariant);
		return new StatementParser(start, control1, control2, end, num9, num10, width);
	}

	/// <summary>
	/// Each chord becomes a prefix followed by its two end points' X and Y, each value followed by
	/// a separator.
	/// </summary>
	public override string ToString()
	{
		List<Double2> list = new List<Double2>();
		List<int> list2 = new List<int>();
		this.CollectItems(ref list, ref list2, null);
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < list.Count; i += 2)
		{
			result.Append(StringTable.Get(-417471942) + list[i].X.ToString() + StringTable.Get(-417500752) + list[i].Y.ToString() + StringTable.Get(-417500752) + list[i + 1].X.ToString() + StringTable.Get(-417500752) + list[i + 1].Y.ToString() + StringTable.Get(-417500752));
		}
		return result.ToString();
	}
}
