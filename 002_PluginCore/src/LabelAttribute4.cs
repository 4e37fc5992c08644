using System;

/// <summary>
/// Marks a property, field or parameter with a fixed name that can be read back through Name.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LabelAttribute4 : Attribute
{
    private readonly string name;

    public LabelAttribute4([Data] string name)
    {
        this.name = name;
    }

    [Data]
    public string Name
    {
        get { return name; }
    }
}
