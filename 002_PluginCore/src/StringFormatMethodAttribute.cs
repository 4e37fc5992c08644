using System;

#nullable disable
/// <summary>
/// Holds a single label string, fixed at construction.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
public sealed class StringFormatMethodAttribute : Attribute
{
    private readonly string label;

    public StringFormatMethodAttribute([Data] string label)
    {
        this.label = label;
    }

    [Data]
    public string Label
    {
        get
        {
            return label;
        }
    }
}
