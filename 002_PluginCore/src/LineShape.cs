/*
 * A sheet line segment with two endpoints, a drawing order, a depth and an optional group id. It
 * changes in place: it is shifted by adding a vector and scaled by multiplying both endpoints. It
 * reports its endpoints for bounds and geometry gathering, and it converts to and from both a
 * split text record (Parse) and an XML element (ToXml/FromXml).
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class LineShape : SheetElement
{
	public Double2 Start;

	public Double2 End;

	public LineShape(Double2 start, Double2 end, int order, int depth, uint? groupId = null)
	{
		Start = start;
		End = end;
		Order = order;
		Depth = depth;
		GroupId = groupId;
	}

	public override string ToString()
	{
		return StringResolver.Decode(344110468) + Start.X + StringResolver.Decode(344073742) + Start.Y + StringResolver.Decode(344073742) + End.X + StringResolver.Decode(344073742) + End.Y;
	}

	public override void SetPoint(Double2 vector)
	{
		// The vector is added to both endpoints, so (1,2)-(3,4) moved by (10,0) becomes
		// (11,2)-(13,4).
		Start += vector;
		End += vector;
	}

	public override void SetScale(double scale)
	{
		Start *= scale;
		End *= scale;
	}

	public override void FillBounds(Bounds2D p)
	{
		p.ExpandToInclude(Start);
		p.ExpandToInclude(End);
	}

	public override void CollectGeometry(ref List<Double2> lines, ref List<int> layers, Bounds2D extents)
	{
		// Both endpoints are added as one consecutive pair, and Order is added once per point, so
		// the lines and layers lists stay aligned index for index.
		lines.Add(Start);
		lines.Add(End);
		layers.Add(Order);
		layers.Add(Order);
	}

	public static LineShape Parse(string[] kp)
	{
		// kp[1] to kp[4] are parsed as invariant-culture coordinates, and kp[5] and kp[6] as order
		// and depth; kp[0] is not read and no group id is set. A short array or a bad number
		// throws.
		return new LineShape(new Double2(double.Parse(kp[1], NumberFormats.INV), double.Parse(kp[2], NumberFormats.INV)), new Double2(double.Parse(kp[3], NumberFormats.INV), double.Parse(kp[4], NumberFormats.INV)), int.Parse(kp[5]), int.Parse(kp[6]));
	}

	public override XElement ToXml(bool saveParent)
	{
		XName name = (XName)StringResolver.Decode(344089688);
		// XElement skips null content, so the depth attribute is written only when saveParent is
		// true, and the group attribute only when a group id exists.
		return new XElement(name, new object[5]
		{
			new XAttribute((XName)StringResolver.Decode(344089669), Start.ToFormattedString(StringResolver.Decode(344110237))),
			new XAttribute((XName)StringResolver.Decode(344089713), End.ToFormattedString(StringResolver.Decode(344110237))),
			new XAttribute((XName)StringResolver.Decode(344110512), Order.ToString()),
			saveParent ? new XAttribute((XName)StringResolver.Decode(344107640), Depth.ToString()) : null,
			GroupId.HasValue ? new XAttribute((XName)StringResolver.Decode(344066222), GroupId.Value) : null
		});
	}

	internal static LineShape FromXml(XElement e, int depth)
	{
		int order = 0;
		// A missing or unreadable order attribute leaves the order at 0 instead of failing.
		if (e.Attribute((XName)StringResolver.Decode(344110512)) != null)
		{
			int.TryParse(e.Attribute((XName)StringResolver.Decode(344110512)).Value, out order);
		}
		// The start and end attributes are required, and a missing one throws here. Depth is taken
		// from the caller, not from the element.
		LineShape segment = new LineShape(Double2.Parse(e.Attribute((XName)StringResolver.Decode(344089669)).Value), Double2.Parse(e.Attribute((XName)StringResolver.Decode(344089713)).Value), order, depth);
		if (e.Attribute((XName)StringResolver.Decode(344066222)) != null)
		{
			// The group id is parsed strictly, unlike the order, so a malformed value throws.
			segment.GroupId = uint.Parse(e.Attribute((XName)StringResolver.Decode(344066222)).Value);
		}
		return segment;
	}
}
