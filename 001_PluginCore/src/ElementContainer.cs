/*
 * Accepts only ChildElement children with distinct names and writes them into one XML element.
 * AddChild rejects other element types and duplicate names before storing, and ToXml appends each
 * child's XML to the element built by the base class.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class ElementContainer : ElementBase
{
    public override string GetTypeName()
    {
        return ResourceStrings.Get(445974230);
    }

    public sealed override void AddChild(ElementBase element)
    {
        ChildElement candidate = element as ChildElement;
        if (candidate == null)
        {
            throw new InvalidCastException(string.Format(ResourceStrings.Get(445923163), ResourceStrings.Get(445923072), typeof(ChildElement), element.GetType().Name));
        }

        // Names are compared with ==, an exact ordinal string match, so "A" and "a" may coexist.
        if (GetChildren().Cast<ChildElement>().Any(c => c.GetName() == candidate.GetName()))
        {
            throw new ArgumentException(ResourceStrings.Get(445922986));
        }

        base.AddChild(candidate);
    }

    public override XElement ToXml()
    {
        // With no children the result is null rather than an empty element.
        if (!GetChildren().Any())
        {
            return null;
        }

        XElement element = base.ToXml();
        foreach (ChildElement child in GetChildren().Cast<ChildElement>())
        {
            element.Add(child.ToXml());
        }
        return element;
    }
}
