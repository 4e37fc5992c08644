using System;

/// <summary>
/// Can be repeated on an assembly, property or field, each instance carrying one string value.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class MetadataAttribute : Attribute
{
    private readonly string value;

    public MetadataAttribute([NotNull] string value)
    {
        this.value = value;
    }

    [NotNull]
    public string Value
    {
        get { return value; }
    }
}
