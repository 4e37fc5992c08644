/*
 * Composite sheet element that holds an ordered list of child elements. Point, scale, bounds,
 * geometry and XML calls each fan out to every child in list order, so a group acts as one
 * element. FromXml builds a group from an element's direct children through
 * SheetElement.ParseElement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class NodeGroup : SheetElement
{
    public List<SheetElement> Children;

    /// <summary>
    /// The list is kept by reference, so later changes to the caller's list show up in the group.
    /// </summary>
    public NodeGroup(List<SheetElement> children, int order, int depth)
      : base()
    {
        this.Children = children;
        this.Order = order;
        this.Depth = depth;
    }

    /// <summary>
    /// Builds an opening marker, each child's text followed by a separator (the last child
    /// included), then a closing marker; an empty group gives just the two markers.
    /// </summary>
    public override string ToString()
    {
        string text = StringResolver.Decode(344109956);
        foreach (SheetElement child in this.Children)
        {
            text = text + child.ToString() + StringResolver.Decode(344074151);
        }
        text += StringResolver.Decode(344110015);
        return text;
    }

    public override void SetPoint(Double2 point)
    {
        foreach (SheetElement child in this.Children)
        {
            child.SetPoint(point);
        }
    }

    public override void SetScale(double scale)
    {
        foreach (SheetElement child in this.Children)
        {
            child.SetScale(scale);
        }
    }

    public override void FillBounds(Bounds2D bounds)
    {
        foreach (SheetElement child in this.Children)
        {
            child.FillBounds(bounds);
        }
    }

    /// <summary>
    /// Both lists are shared accumulators that each child appends to in turn, and passing them by
    /// ref lets a child replace a list and the replacement carry on to later siblings.
    /// </summary>
    public override void CollectGeometry(ref List<Double2> points, ref List<int> indices, Bounds2D bounds)
    {
        foreach (SheetElement child in this.Children)
        {
            child.CollectGeometry(ref points, ref indices, bounds);
        }
    }

    /// <summary>
    /// The arguments are ignored; the result has no children, order 0 and depth -1.
    /// </summary>
    public static NodeGroup Empty(string[] args)
    {
        return new NodeGroup(new List<SheetElement>(), 0, -1);
    }

    public override XElement ToXml(bool detailed)
    {
        XElement element = new XElement(StringResolver.Decode(344110456));
        foreach (SheetElement child in this.Children)
        {
            element.Add(child.ToXml(detailed));
        }
        return element;
    }

    internal static NodeGroup FromXml(XElement element, int depth)
    {
        List<SheetElement> children = new List<SheetElement>();
        // Elements() walks only direct children, so nested elements are parsed by their parents;
        // ToList snapshots it first.
        foreach (XElement descendant in element.Elements().ToList())
        {
            // A null result is skipped, so elements the parser does not handle are dropped from
            // the group.
            SheetElement child = SheetElement.ParseElement(descendant, depth);
            if (child == null)
                continue;
            children.Add(child);
        }
        // Order is always 0 here, and the group takes the same depth it passed to its children.
        return new NodeGroup(children, 0, depth);
    }
}
