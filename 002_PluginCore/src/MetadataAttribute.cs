using System;

/// <summary>
/// Can be repeated on an assembly, property or field, each instance carrying one string value.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class MetadataAttribute : Attribute
{
    private readonly string value;

    public MetadataAttribute([Data] string value)
    {
        this.value = value;
    }

    [Data]
    public string Value
    {
        get { return value; }
    }
}
