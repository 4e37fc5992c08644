/*
 * Holds one root view group and a list of child groups, each built from a list of 2D points or
 * passed in whole, and converts the set to and from XML. ToXElement writes a container holding a
 * root element and a children element. FromXElement reads those two containers back and takes the
 * root group and every child group from elements of the same name.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class ViewGroupSet
{
    private ViewGroup rootGroup;
    private List<ViewGroup> childGroups = new List<ViewGroup>();

    public ViewGroupSet(List<Double2> points)
    {
        InitializeRoot(points);
    }

    public ViewGroupSet()
    {
    }

    /// <summary>
    /// Throws if no root group was set, as after the parameterless constructor or after
    /// FromXElement finds no root group element.
    /// </summary>
    public BoundingBox2 GetRootKey()
    {
        return rootGroup.GetBoundingBox();
    }

    public ViewGroup GetRootGroup()
    {
        return rootGroup;
    }

    public void SetRootGroup(ViewGroup group)
    {
        rootGroup = group;
    }

    public List<ViewGroup> GetChildGroups()
    {
        return childGroups;
    }

    /// <summary>
    /// Stores the given list itself, so later AddChild calls also change the caller's list.
    /// </summary>
    public void SetChildGroups(List<ViewGroup> groups)
    {
        childGroups = groups;
    }

    public void InitializeRoot(List<Double2> points)
    {
        rootGroup = new ViewGroup(points);
    }

    public void AddChildGroup(List<Double2> points)
    {
        childGroups.Add(new ViewGroup(points));
    }

    /// <summary>
    /// A null group is skipped rather than stored.
    /// </summary>
    public void AddChild(ViewGroup group)
    {
        if (group == null)
        {
            return;
        }
        childGroups.Add(group);
    }

    public XElement ToXElement()
    {
        XElement element = new XElement(StringTable.Get(-417469016));
        XElement rootElement = new XElement(StringTable.Get(-417469001));
        rootElement.Add(rootGroup.ToXElement());
        XElement childrenElement = new XElement(StringTable.Get(-417469045));
        foreach (ViewGroup group in childGroups)
        {
            XElement groupElement = group.ToXElement();
            childrenElement.Add(groupElement);
        }
        element.Add(rootElement);
        element.Add(childrenElement);
        return element;
    }

    /// <summary>
    /// Both the root and children containers must be present, since the Element and Elements calls
    /// on them are not null-checked. A missing root group element leaves the root unset.
    /// </summary>
    public static ViewGroupSet FromXElement(XElement element)
    {
        ViewGroupSet set = new ViewGroupSet();
        XElement rootElement = element.Element(StringTable.Get(-417469001));
        XElement childrenElement = element.Element(StringTable.Get(-417469045));
        XElement rootGroupElement = rootElement.Element(StringTable.Get(-417472390));
        if (rootGroupElement != null)
        {
            set.SetRootGroup(ViewGroup.FromXElement(rootGroupElement));
        }
        foreach (XElement groupElement in childrenElement.Elements(StringTable.Get(-417472390)))
        {
            set.AddChild(ViewGroup.FromXElement(groupElement));
        }
        return set;
    }
}
