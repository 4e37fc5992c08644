/*
 * Combines ElementReader children into one element. WriteItem, WriteNumber, CreateNode and
 * CollectItems are forwarded to each child in list order, and ToXml wraps the children's XML in a
 * Folder element. FromXml builds a group from an element's direct children, and Depth and Index
 * come from the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class ShapeGroup : ElementReader
{
    public List<ElementReader> Shapes;

    public ShapeGroup(List<ElementReader> shapes, int depth, int index)
    {
        this.Shapes = shapes;
        this.Depth = depth;
        this.Index = index;
    }

    public override string ToString()
    {
        // Every child is followed by ", ", so children a and b give "[a, b, ]" and an empty group
        // gives "[]".
        string result = "[";
        foreach (ElementReader shape in this.Shapes)
        {
            result = result + shape.ToString() + ", ";
        }
        result += "]";
        return result;
    }

    public override void WriteItem(Double2 snapVector)
    {
        foreach (ElementReader shape in this.Shapes)
            shape.WriteItem(snapVector);
    }

    public override void WriteNumber(double angle)
    {
        foreach (ElementReader shape in this.Shapes)
            shape.WriteNumber(angle);
    }

    public override void CreateNode(BoundingBox2 view)
    {
        foreach (ElementReader shape in this.Shapes)
            shape.CreateNode(view);
    }

    /// <summary>
    /// The same ref lists pass to each child in turn, so if a child replaces a list, the next child
    /// receives the replacement.
    /// </summary>
    public override void CollectItems(
      ref List<Double2> points,
      ref List<int> segments,
      BoundingBox2 isomatView)
    {
        foreach (ElementReader shape in this.Shapes)
            shape.CollectItems(ref points, ref segments, isomatView);
    }

    public static ShapeGroup CreateEmpty(string[] fileNames)
    {
        // Depth 0, Index −1 and no children.
        return new ShapeGroup(new List<ElementReader>(), 0, -1);
    }

    public override XElement ToXml(bool compactOutput)
    {
        XElement xelement = new XElement((XName)("Folder"));
        foreach (ElementReader shape in this.Shapes)
            xelement.Add((object)shape.ToXml(compactOutput));
        return xelement;
    }

    /// <summary>
    /// Walks only direct children, so nested elements are parsed by their parents; elements the
    /// parser returns null for are skipped.
    /// </summary>
    internal static ShapeGroup FromXml(XElement x, int rev)
    {
        ElementReader file = null;
        List<ElementReader> shapes = new List<ElementReader>();
        List<XElement> list = x.Elements().ToList();
        foreach (XElement element in list)
        {
            ElementReader parsed = ElementReader.ParseElement(element, rev);
            if (parsed != null)
            {
                file = parsed;
                shapes.Add(file);
            }
        }
        // The group gets Depth 0 and uses rev as its Index.
        return new ShapeGroup(shapes, 0, rev);
    }
}
