using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// A file carried inside a drawing (an embedded image or font): its name, its bytes and the text
/// (Extra) by which the exporters find its entry in an archive. It has no geometry.
/// </summary>
public sealed class FileAttachment : SheetElement
{
	public string FileName;

	public byte[] Data;

	public string Extra;

	public FileAttachment(string fileName, byte[] data)
	{
		FileName = fileName;
		Data = data;
	}

	public override void SetPoint(Point2D2 offset)
	{
	}

	public override void SetScale(double factor)
	{
	}

	public override void FillBounds(BoundingBox4 box)
	{
	}

	public override void CollectGeometry(ref List<Point2D2> verts, ref List<int> inds, BoundingBox4 box)
	{
	}

	public override XElement ToXml(bool extendeddFormat)
	{
		return new XElement(StringResolver.Decode(344110630),
			new XAttribute("name", FileName ?? string.Empty),
			Extra != null ? new XAttribute("extra", Extra) : null,
			Convert.ToBase64String(Data ?? new byte[0]));
	}

	internal static FileAttachment FromXml(XElement e)
	{
		return new FileAttachment((string)e.Attribute("name"), Convert.FromBase64String(e.Value)) { Extra = (string)e.Attribute("extra") };
	}
}
