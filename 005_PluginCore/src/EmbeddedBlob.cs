using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class EmbeddedBlob : ElementReader
{
    public string Name;
    public byte[] Data;
    public string Label;
    /// <summary>
    /// Index starts at -1, meaning not yet placed in a list.
    /// </summary>
    public EmbeddedBlob(string name, byte[] data) : base()
    {
        Name = name;
        Data = data;
        Index = -1;
    }
    /// <summary>
    /// Geometry writes and node building do nothing for an embedded item.
    /// </summary>
    public override void WriteItem(Point2D2 point) { }
    public override void WriteNumber(double number) { }
    public override void CreateNode(BoundingBox4 bounds) { }
    public override void CollectItems(ref List<Point2D2> points, ref List<int> indices, BoundingBox4 bounds) { }
    /// <summary>
    /// The index attribute is added only on request; a null entry in the content array is ignored
    /// by XElement.
    /// </summary>
    public override XElement ToXml(bool includeIndex)
    {
        return new XElement(StringTable.cxg(-417472104), new object[]
        {
            new XAttribute(StringTable.cxg(-417504612), FileFormats.gnq(Name, StringTable.cxg(-417498318)).ToString()),
            new XAttribute(StringTable.cxg(-417521281), Convert.ToBase64String(Data)),
            includeIndex ? new XAttribute(StringTable.cxg(-417464890), Index.ToString()) : null,
        });
    }
    /// <summary>
    /// Only name and data are read back, so Index stays -1 and Label stays null after a round trip.
    /// </summary>
    internal static EmbeddedBlob FromXElement(XElement element) => new EmbeddedBlob(element.Attribute(StringTable.cxg(-417504612)).Value,
        Convert.FromBase64String(element.Attribute(StringTable.cxg(-417521281)).Value));
}
