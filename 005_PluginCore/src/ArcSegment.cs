/*
 * Represents an arc as start, end and center points and converts it between a delimited string
 * (ToString and Parse) and an XML element (ToXml and FromXml). WriteItem moves all three points by
 * an offset, while WriteNumber, CreateNode and CollectItems do nothing for an arc. Index starts at
 * -1 and is written to XML only on request.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class ArcSegment : ElementReader
{
    public Double2 StartPoint;
    public Double2 EndPoint;
    public Double2 CenterPoint;

    public ArcSegment(Double2 startPoint, Double2 endPoint, Double2 centerPoint)
    {
        StartPoint = startPoint;
        EndPoint = endPoint;
        CenterPoint = centerPoint;
        // Index stays -1 until something assigns it; FromXml does not read the index attribute, so
        // an XML round trip also yields -1.
        Index = -1;
    }

    public override string ToString()
    {
        // Numbers are written with Formats.jjo, the format Parse reads with.
        return string.Concat(new string[12]
        {
            StringTable.cxg(-417470826),
            StartPoint.X.ToString(Formats.jjo),
            StringTable.cxg(-417500752),
            StartPoint.Y.ToString(Formats.jjo),
            StringTable.cxg(-417500752),
            EndPoint.X.ToString(Formats.jjo),
            StringTable.cxg(-417500752),
            EndPoint.Y.ToString(Formats.jjo),
            StringTable.cxg(-417500752),
            CenterPoint.X.ToString(Formats.jjo),
            StringTable.cxg(-417500752),
            CenterPoint.Y.ToString(Formats.jjo)
        });
    }

    /// <summary>
    /// Start, end and center points are all shifted by the offset.
    /// </summary>
    public override void WriteItem(Double2 offset)
    {
        StartPoint += offset;
        EndPoint += offset;
        CenterPoint += offset;
    }

    public override void WriteNumber(double value)
    {
    }

    public override void CreateNode(BoundingBox2 bounds)
    {
    }

    public override void CollectItems(ref List<Double2> points, ref List<int> indices, BoundingBox2 bounds)
    {
    }

    public static ArcSegment Parse(string[] parts)
    {
        // parts[0] is not read; indices 1 to 6 hold start X, Y, end X, Y and center X, Y in the
        // order ToString writes them, so an array shorter than seven entries throws
        // IndexOutOfRangeException.
        Double2 startPoint = new Double2(double.Parse(parts[1], Formats.jjo), double.Parse(parts[2], Formats.jjo));
        Double2 endPoint = new Double2(double.Parse(parts[3], Formats.jjo), double.Parse(parts[4], Formats.jjo));
        Double2 centerPoint = new Double2(double.Parse(parts[5], Formats.jjo), double.Parse(parts[6], Formats.jjo));
        return new ArcSegment(startPoint, endPoint, centerPoint);
    }

    public override XElement ToXml(bool includeIndex)
    {
        // When includeIndex is false the last content item is null, which XElement skips, so the
        // index attribute is simply left out.
        return new XElement(StringTable.cxg(-417470741), new object[4]
        {
            new XAttribute(StringTable.cxg(-417506032), StartPoint.ToString()),
            new XAttribute(StringTable.cxg(-417470723), EndPoint.ToString()),
            new XAttribute(StringTable.cxg(-417470731), CenterPoint.ToString()),
            includeIndex ? new XAttribute(StringTable.cxg(-417464890), Index.ToString()) : null
        });
    }

    internal static ArcSegment FromXml(XElement element)
    {
        // A missing attribute makes Attribute return null, so reading Value throws
        // NullReferenceException.
        Double2 startPoint = Double2.fcn(element.Attribute(StringTable.cxg(-417506032)).Value);
        Double2 endPoint = Double2.fcn(element.Attribute(StringTable.cxg(-417470723)).Value);
        Double2 centerPoint = Double2.fcn(element.Attribute(StringTable.cxg(-417470731)).Value);
        return new ArcSegment(startPoint, endPoint, centerPoint);
    }
}
