using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// A circular sheet arc from StartPoint to EndPoint about Center, running counter-clockwise; like
/// LineShape, Order is written to Xml and used as the layer, Depth only when a parent is saved.
/// </summary>
internal sealed class ArcShape : SheetElement
{
	public Double2 StartPoint;

	public Double2 EndPoint;

	public Double2 Center;

	public ArcShape(Double2 start, Double2 end, Double2 center, int order, int depth, uint? groupId = null)
	{
		StartPoint = start;
		EndPoint = end;
		Center = center;
		Order = order;
		Depth = depth;
		GroupId = groupId;
	}

	public double Radius => (StartPoint - Center).Length();

	/// <summary>
	/// The angle of a point about the centre, in radians counter-clockwise from +X.
	/// </summary>
	private double AngleOf(Double2 point) => Math.Atan2(point.Y - Center.Y, point.X - Center.X);

	/// <summary>
	/// The sweep from the start to the end, in (0, 2π]: equal ends give the full circle.
	/// </summary>
	private double Sweep()
	{
		double sweep = (AngleOf(EndPoint) - AngleOf(StartPoint)) % (2 * Math.PI);
		return sweep <= 0 ? sweep + 2 * Math.PI : sweep;
	}

	private Double2 PointAt(double angle) => Center + new Double2(Radius * Math.Cos(angle), Radius * Math.Sin(angle));

	public override void SetPoint(Double2 vector)
	{
		StartPoint += vector;
		EndPoint += vector;
		Center += vector;
	}

	public override void SetScale(double scale)
	{
		StartPoint *= scale;
		EndPoint *= scale;
		Center *= scale;
	}

	/// <summary>
	/// The ends, and each quarter point of the circle that lies on the arc.
	/// </summary>
	public override void FillBounds(Bounds2D box)
	{
		box.ExpandToInclude(StartPoint);
		box.ExpandToInclude(EndPoint);
		double start = AngleOf(StartPoint), sweep = Sweep();
		for (int quarter = 0; quarter < 4; quarter++)
		{
			double angle = quarter * Math.PI / 2;
			double from = (angle - start) % (2 * Math.PI);
			if (from < 0) from += 2 * Math.PI;
			if (from <= sweep)
				box.ExpandToInclude(PointAt(angle));
		}
	}

	/// <summary>
	/// The arc as a chain of segments, added in pairs with one layer entry per point; a segment
	/// spans at most 5 degrees.
	/// </summary>
	public override void CollectGeometry(ref List<Double2> lines, ref List<int> layers, Bounds2D extents)
	{
		double start = AngleOf(StartPoint), sweep = Sweep();
		int count = Math.Max(1, (int)Math.Ceiling(sweep / (Math.PI / 36)));
		Double2 previous = StartPoint;
		for (int i = 1; i <= count; i++)
		{
			Double2 next = i == count ? EndPoint : PointAt(start + sweep * i / count);
			lines.Add(previous);
			lines.Add(next);
			layers.Add(Order);
			layers.Add(Order);
			previous = next;
		}
	}

	/// <summary>
	/// The converter's arc line: the start, end and centre coordinates, then order and depth
	/// (kp[0] is the key).
	/// </summary>
	public static ArcShape Parse(string[] kp)
	{
		return new ArcShape(new Double2(double.Parse(kp[1], NumberFormats.INV), double.Parse(kp[2], NumberFormats.INV)), new Double2(double.Parse(kp[3], NumberFormats.INV), double.Parse(kp[4], NumberFormats.INV)), new Double2(double.Parse(kp[5], NumberFormats.INV), double.Parse(kp[6], NumberFormats.INV)), int.Parse(kp[7]), int.Parse(kp[8]));
	}

	public override XElement ToXml(bool saveParent)
	{
		return new XElement(StringResolver.Decode(344110369),
			new XAttribute(StringResolver.Decode(344089669), StartPoint.ToFormattedString(StringResolver.Decode(344110237))),
			new XAttribute(StringResolver.Decode(344089713), EndPoint.ToFormattedString(StringResolver.Decode(344110237))),
			new XAttribute(StringResolver.Decode(344067034), Center.ToFormattedString(StringResolver.Decode(344110237))),
			new XAttribute(StringResolver.Decode(344110512), Order.ToString()),
			saveParent ? new XAttribute(StringResolver.Decode(344107640), Depth.ToString()) : null,
			GroupId.HasValue ? new XAttribute(StringResolver.Decode(344066222), GroupId.Value) : null);
	}

	internal static ArcShape FromXml(XElement e, int depth)
	{
		int order = 0;
		if (e.Attribute(StringResolver.Decode(344110512)) != null)
			int.TryParse(e.Attribute(StringResolver.Decode(344110512)).Value, out order);
		ArcShape arc = new ArcShape(Double2.Parse(e.Attribute(StringResolver.Decode(344089669)).Value), Double2.Parse(e.Attribute(StringResolver.Decode(344089713)).Value), Double2.Parse(e.Attribute(StringResolver.Decode(344067034)).Value), order, depth);
		if (e.Attribute(StringResolver.Decode(344066222)) != null)
			arc.GroupId = uint.Parse(e.Attribute(StringResolver.Decode(344066222)).Value);
		return arc;
	}
}
