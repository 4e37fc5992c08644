/*
 * Holds an ordered list of child rules, forwards every apply, collect and XML-write call to each
 * child in list order, and rebuilds itself from XML. Building from XML turns each direct child
 * element into a child rule through DependentObject.FromXElement. Children that come back null are
 * dropped. The composite itself always gets depth 0 and the parent position it was given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class CompositeRule : DependentObject
{
    /// <summary>
    /// Kept in insertion order, and every forwarding method walks it in that order; the composite
    /// keeps no state of its own beyond depth and parent position.
    /// </summary>
    public List<DependentObject> Children;

    public CompositeRule(List<DependentObject> children, int depth, int hierarchicalParentPos)
    {
        Children = children;
        Depth = depth;
        HierarchicalParentPos = hierarchicalParentPos;
    }

    /// <summary>
    /// Wraps each child's text followed by "-&gt;", so children A and B give "{A-&gt;B-&gt;}" and
    /// an empty list gives "{}".
    /// </summary>
    public override string ToString()
    {
        string str1 = "{";
        foreach (DependentObject child in Children)
            str1 = str1 + child.ToString() + "->";

        string str2 = str1 + "}";

        return str2;
    }

    public override void ApplyDl(BuildOptions intValue)
    {
        foreach (DependentObject child in Children)
            child.ApplyDl(intValue);
    }

    public override void ApplyDouble(double doubleValue)
    {
        foreach (DependentObject child in Children)
            child.ApplyDouble(doubleValue);
    }

    public override void ApplyAmu(BoundingBox matcher)
    {
        foreach (DependentObject child in Children)
            child.ApplyAmu(matcher);
    }

    /// <summary>
    /// The caller's two lists go by ref to each child in turn, so every child works on the same
    /// lists.
    /// </summary>
    public override void CollectInto(ref List<BuildOptions> dependentIntValues, ref List<int> dependentIntValuePositions, BoundingBox matcher)
    {
        foreach (DependentObject child in Children)
            child.CollectInto(ref dependentIntValues, ref dependentIntValuePositions, matcher);
    }

    /// <summary>
    /// The path argument is not read; the result has no children, depth 0 and parent position -1.
    /// </summary>
    public static CompositeRule Empty(string[] path)
    {
        List<DependentObject> objects = new List<DependentObject>();

        return new CompositeRule(objects, 0, -1);
    }

    /// <summary>
    /// Each child's element is nested directly under one element named from the resource string, in
    /// list order, and the write flag is passed down unchanged.
    /// </summary>
    public override XElement ToXml(bool write)
    {
        var element = new XElement(ResourceStrings.Get(446020524));
        foreach (var child in Children)
            element.Add(child.ToXml(write));

        return element;
    }

    internal static CompositeRule FromXml(XElement xElement, int hierarchicalParentPos)
    {
        List<DependentObject> list1 = new List<DependentObject>();

        // Elements() reads only direct children; nested elements are read by the child rule that
        // holds them.
        foreach (var parameterClass in xElement.Elements().ToList())
        {
            DependentObject list2 = DependentObject.FromXElement(parameterClass, hierarchicalParentPos);

            if (list2 == null)
                continue;

            list1.Add(list2);
        }

        // Depth is set to 0 here whatever the nesting in the XML; only the parent position carries
        // over.
        return new CompositeRule(list1, 0, hierarchicalParentPos);
    }
}
