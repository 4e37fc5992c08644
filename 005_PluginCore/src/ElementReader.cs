using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal abstract class ElementReader
{
    private protected Bounds2D CurrentNode;

    public int Depth;

    public int Index;

    public uint? Sequence;

    public abstract void WriteItem(Double2 point);

    public abstract void WriteNumber(double value);

    public abstract void CreateNode(Bounds2D node);

    public abstract void CollectItems(ref List<Double2> points, ref List<int> indices, Bounds2D node);

    public abstract XElement ToXml(bool full);

    /// <summary>
    /// Builds and fills the node once, on first use, and reuses it until Detach clears it.
    /// </summary>
    public void Attach(Bounds2D target)
    {
        if (CurrentNode == null)
        {
            CurrentNode = new Bounds2D();
            CreateNode(CurrentNode);
        }
        target.ExpandToInclude(CurrentNode);
    }
    public void Detach()
    {
        CurrentNode = null;
    }
    /// <summary>
    /// Returns null for anything that is not an element or whose local name matches none of the
    /// known readers.
    /// </summary>
    public static ElementReader ParseElement(XElement element, int depth)
    {
        if (element.NodeType != XmlNodeType.Element)
            return null;
        string name = element.Name.LocalName;
        if (name == StringTable.cxg(-417471841))
            return ArcCurveData.ekx(element, depth);
        if (name == StringTable.cxg(-417471855))
            return ListParser.ipz(element, depth);
        if (name == StringTable.cxg(-417471773))
            return ValueParser.jvw(element);
        if (name == StringTable.cxg(-417516570))
            return SegmentRecord.FromXml(element, depth);
        if (name == StringTable.cxg(-417471760))
            return CommandLineArgumentsBase.ghp(element);
        if (name == StringTable.cxg(-417471802))
            return ShapeGroup.FromXml(element, depth);
        if (name == StringTable.cxg(-417527428))
            return SourceFile.dvm(element, depth);
        if (name == StringTable.cxg(-417471785))
            return FieldParser.cog(element, depth);
        if (name == StringTable.cxg(-417466057))
            return ContainerParser.cbu(element, depth);
        if (name == StringTable.cxg(-417472104))
            return EmbeddedBlob.FromXElement(element);
        if (name == StringTable.cxg(-417471960))
            return StatementParser.fll(element, depth);
        return null;
    }
}
