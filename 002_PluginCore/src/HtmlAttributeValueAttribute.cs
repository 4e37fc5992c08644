/*
 * Attribute for properties, fields and parameters that stores one name, fixed at construction and
 * exposed read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class HtmlAttributeValueAttribute : Attribute
{
    private readonly string name;

    public HtmlAttributeValueAttribute([NotNull] string name)
    {
        this.name = name;
    }

    [NotNull]
    public string Name
    {
        get { return name; }
    }
}
