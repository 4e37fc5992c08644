/*
 * Holds a line segment as two points plus the depth, index and optional sequence number it
 * inherits from ElementReader. It can be moved, scaled, added to bounds or flattened into point
 * and depth lists, and written to or read from text parts and XML elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;


internal sealed class SegmentRecord : ElementReader
{
	public Double2 Start;

	public Double2 End;

	public SegmentRecord(Double2 start, Double2 end, int depth, int index, uint? sequence = null)
	{
		Start = start;
		End = end;
		Depth = depth;
		Index = index;
		Sequence = sequence;
	}

	public override string ToString()
	{
		// The text is a fixed prefix followed by the start X and Y and the end X and Y, with the
		// same separator between each value; depth, index and sequence are not written.
		string[] parts = new string[8]
		{
			StringTable.cxg(-417471942), null, null, null, null, null, null, null
		};
		parts[1] = Start.X.ToString();
		parts[2] = StringTable.cxg(-417500752);
		parts[3] = Start.Y.ToString();
		parts[4] = StringTable.cxg(-417500752);
		parts[5] = End.X.ToString();
		parts[6] = StringTable.cxg(-417500752);
		parts[7] = End.Y.ToString();
		return string.Concat(parts);
	}

	public override void WriteItem(Double2 offset)
	{
		Start = Start + offset;
		End = End + offset;
	}

	public override void WriteNumber(double factor)
	{
		Start *= factor;
		End *= factor;
	}

	public override void CreateNode(BoundingBox2 bounds)
	{
		bounds.ghd(Start);
		bounds.ghd(End);
	}

	public override void CollectItems(ref List<Double2> points, ref List<int> depths, BoundingBox2 bounds)
	{
		// Each endpoint is paired with the segment's depth, so the points and depths lists stay
		// the same length; the bounds argument is not used.
		points.Add(Start);
		points.Add(End);
		depths.Add(Depth);
		depths.Add(Depth);
	}

	public static SegmentRecord Parse(string[] parts)
	{
		// parts[0] is skipped, parts[1] to parts[4] are the coordinates, and parts[5] and parts[6]
		// are the depth and index. The sequence is left null.
		return new SegmentRecord(new Double2(double.Parse(parts[1], Formats.jjo), double.Parse(parts[2], Formats.jjo)), new Double2(double.Parse(parts[3], Formats.jjo), double.Parse(parts[4], Formats.jjo)), int.Parse(parts[5]), int.Parse(parts[6]), default);
	}

	public override XElement ToXml(bool includeIndex)
	{
		// The index attribute is written only when includeIndex is true, and the sequence
		// attribute only when a sequence is set; null content is ignored by XElement.
		return new XElement((XName)StringTable.cxg(-417516570), (object)new XAttribute((XName)StringTable.cxg(-417516549), (object)Start.fbl(StringTable.cxg(-417471709))), (object)new XAttribute((XName)StringTable.cxg(-417516593), (object)End.fbl(StringTable.cxg(-417471709))), (object)new XAttribute((XName)StringTable.cxg(-417471986), (object)Depth.ToString()), (object)(includeIndex ? new XAttribute((XName)StringTable.cxg(-417464890), (object)Index.ToString()) : null), (object)(Sequence.HasValue ? new XAttribute((XName)StringTable.cxg(-417505520), (object)Sequence.Value) : null));
	}

	internal static SegmentRecord FromXml(XElement element, int index)
	{
		// A missing or unparsable depth attribute leaves depth at 0, since TryParse outputs 0 when
		// it fails.
		int depth = 0;
		if (element.Attribute((XName)StringTable.cxg(-417471986)) != null)
		{
			int.TryParse(element.Attribute((XName)StringTable.cxg(-417471986)).Value, out depth);
		}
		// Both point attributes are required; if either is missing, reading its Value throws.
		SegmentRecord record = new SegmentRecord(Double2.fcn(element.Attribute((XName)StringTable.cxg(-417516549)).Value), Double2.fcn(element.Attribute((XName)StringTable.cxg(-417516593)).Value), depth, index, default);
		if (element.Attribute((XName)StringTable.cxg(-417505520)) != null)
		{
			// The sequence is read with uint.Parse, so text that is not a valid unsigned number
			// throws.
			record.Sequence = uint.Parse(element.Attribute((XName)StringTable.cxg(-417505520)).Value);
		}
		return record;
	}
}
