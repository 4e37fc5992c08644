/*
 * Holds a text label with a 2D position, an angle, an alignment and two 3D anchor points. The
 * label can be built from a split string array or from an XML element, and can be written back to
 * XML. Moving and scaling change the anchors. Bounds are taken only from the anchors' XY, and no
 * geometry is contributed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Text label placed on a sheet between a start and an end point.
/// </summary>
internal sealed class LabelItem : SheetElement
{
    public string Text;
    public Double2 Position;
    public double Angle;
    public LabelItem.Alignment Align;
    public Vector3D Start;
    public Vector3D End;

    public LabelItem(string text, Double2 position, double angle, LabelItem.Alignment align, Vector3D start, Vector3D end, int order)
    {
        Text = text;
        Position = position;
        Angle = angle;
        Align = align;
        Start = start;
        End = end;
        // Order is inherited from SheetElement and is set here from the constructor argument.
        Order = order;
    }

    public override string ToString()
    {
        return string.Concat(new string[]
        {
            StringResolver.Decode(344109427),
            Text,
            StringResolver.Decode(344073742),
            Position.X.ToString(),
            StringResolver.Decode(344073742),
            Position.Y.ToString(),
            StringResolver.Decode(344073742),
            Angle.ToString(),
            StringResolver.Decode(344073742),
            Align.ToString(),
            StringResolver.Decode(344073742),
            Start.X.ToString(),
            StringResolver.Decode(344106979),
            Start.Y.ToString(),
            StringResolver.Decode(344106979),
            Start.Z.ToString(),
            StringResolver.Decode(344073742),
            End.X.ToString(),
            StringResolver.Decode(344106979),
            End.Y.ToString(),
            StringResolver.Decode(344106979),
            End.Z.ToString()
        });
    }

    public override void SetPoint(Double2 offset)
    {
        // Only the XY of the anchors is shifted. Z and Position stay as they are.
        Start.XY = Start.XY + offset;
        End.XY = End.XY + offset;
    }

    /// <summary>
    /// Angle stays as it is, since scaling turns nothing, and Position goes through a float cast.
    /// </summary>
    public override void SetScale(double scale)
    {
        // The multiplication scales all three anchor components, Z included.
        Start *= scale;
        End *= scale;
        Position *= (float)scale;
    }

    public override void FillBounds(Bounds2D bounds)
    {
        // Position and text extent play no part in the bounds, only the two anchor points do.
        bounds.ExpandToInclude(Start.XY);
        bounds.ExpandToInclude(End.XY);
    }

    /// <summary>
    /// This leaves both lists untouched, so labels add no points or indices to the collected
    /// geometry.
    /// </summary>
    public override void CollectGeometry(ref List<Double2> points, ref List<int> indices, Bounds2D bounds)
    {
    }

    /// <summary>
    /// The array needs at least 12 entries, and parts[0] is not read. Numbers are parsed with
    /// invariant formatting. Enum.Parse matches names case-sensitively and throws on an unknown
    /// alignment.
    /// </summary>
    public static LabelItem FromStrings(string[] parts)
    {
        // The order comes from a hash of the concatenated text of parts 6 to 9, which are the
        // start X, Y, Z and end X, masked with a fixed constant. Equal anchor text therefore gives
        // equal order.
        int order = HashUtilities.ComputeHash(parts[6] + parts[7] + parts[8] + parts[9]) & 15790320;
        return new LabelItem(
            parts[1],
            new Double2(double.Parse(parts[2], NumberFormats.Invariant), double.Parse(parts[3], NumberFormats.Invariant)),
            double.Parse(parts[4], NumberFormats.Invariant),
            (LabelItem.Alignment)Enum.Parse(typeof(LabelItem.Alignment), parts[5]),
            new Vector3D(double.Parse(parts[6], NumberFormats.Invariant), double.Parse(parts[7], NumberFormats.Invariant), double.Parse(parts[8], NumberFormats.Invariant)),
            new Vector3D(double.Parse(parts[9], NumberFormats.Invariant), double.Parse(parts[10], NumberFormats.Invariant), double.Parse(parts[11], NumberFormats.Invariant)),
            order);
    }

    public override XElement ToXml(bool includeDepth)
    {
        // When includeDepth is false, the last argument is null, and XElement skips null content,
        // so no depth attribute is written.
        return new XElement(StringResolver.Decode(344110441),
            new XAttribute(StringResolver.Decode(344109439), Text),
            new XAttribute(StringResolver.Decode(344089669), Start.ToString()),
            new XAttribute(StringResolver.Decode(344089713), End.ToString()),
            new XAttribute(StringResolver.Decode(344067013), Position.ToString()),
            new XAttribute(StringResolver.Decode(344109412), Angle.ToString(NumberFormats.Invariant)),
            new XAttribute(StringResolver.Decode(344109583), Align.ToString()),
            includeDepth ? new XAttribute(StringResolver.Decode(344107640), Depth.ToString()) : null);
    }

    /// <summary>
    /// The order is always 0 here. Each attribute must exist, because reading .Value on a missing
    /// attribute throws a NullReferenceException.
    /// </summary>
    internal static LabelItem FromXml(XElement element, int depth)
    {
        string text = element.Attribute(StringResolver.Decode(344109439)).Value;
        // Position and the anchors are read with their types' Parse methods, matching the ToString
        // output written by ToXml.
        Double2 position = Double2.Parse(element.Attribute(StringResolver.Decode(344067013)).Value);
        return new LabelItem(
            text,
            position,
            double.Parse(element.Attribute(StringResolver.Decode(344109412)).Value, NumberFormats.Invariant),
            (LabelItem.Alignment)Enum.Parse(typeof(LabelItem.Alignment), element.Attribute(StringResolver.Decode(344109583)).Value),
            Vector3D.Parse(element.Attribute(StringResolver.Decode(344089669)).Value),
            Vector3D.Parse(element.Attribute(StringResolver.Decode(344089713)).Value),
            0);
    }

    public enum Alignment
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Baseline = 3,
    }
}
