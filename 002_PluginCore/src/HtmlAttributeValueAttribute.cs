using System;

/// <summary>
/// Marks a property, field or parameter with a fixed name that can be read back through Name.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class HtmlAttributeValueAttribute : Attribute
{
    private readonly string name;

    public HtmlAttributeValueAttribute([Data] string name)
    {
        this.name = name;
    }

    [Data]
    public string Name
    {
        get { return name; }
    }
}
