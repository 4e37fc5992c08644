using System;

/// <summary>
/// Label text for members. The TextValue marker on the constructor argument and property tags it as
/// text content.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
public sealed class LabelAttribute : Attribute
{
    private readonly string text;

    public LabelAttribute([TextValue] string text)
    {
        this.text = text;
    }

    [TextValue]
    public string Text
    {
        get
        {
            return this.text;
        }
    }
}
