using System;
using System.Collections.Generic;
using System.Xml.Linq;

// A file embedded in a drawing, as one of its elements: SheetElement.ParseElement reads it, and the
// drawing loaders and exporters take the attachments by file name.

public sealed class FileAttachment : SheetElement
{
    public string FileName;
    public byte[] Data;
    public string Extra;
    /// <summary>
    /// Depth starts at -1, meaning not yet placed in a list.
    /// </summary>
    public FileAttachment(string name, byte[] data) : base()
    {
        FileName = name;
        Data = data;
        Depth = -1;
    }
    /// <summary>
    /// Geometry writes and node building do nothing for an embedded item.
    /// </summary>
    public override void SetPoint(Double2 point) { }
    public override void SetScale(double number) { }
    public override void FillBounds(Bounds2D bounds) { }
    public override void CollectGeometry(ref List<Double2> points, ref List<int> indices, Bounds2D bounds) { }
    /// <summary>
    /// The index attribute is added only on request; a null entry in the content array is ignored
    /// by XElement.
    /// </summary>
    public override XElement ToXml(bool includeIndex)
    {
        return new XElement(StringTable.cxg(-417472104), new object[]
        {
            new XAttribute(StringTable.cxg(-417504612), DrawingLoader.ReplacePattern(FileName, StringTable.cxg(-417498318)).ToString()),
            new XAttribute(StringTable.cxg(-417521281), Convert.ToBase64String(Data)),
            includeIndex ? new XAttribute(StringTable.cxg(-417464890), Depth.ToString()) : null,
        });
    }
    /// <summary>
    /// Only name and data are read back, so Depth stays -1 and Extra stays null after a round trip.
    /// </summary>
    internal static FileAttachment FromXml(XElement element) => new FileAttachment(element.Attribute(StringTable.cxg(-417504612)).Value,
        Convert.FromBase64String(element.Attribute(StringTable.cxg(-417521281)).Value));
}
