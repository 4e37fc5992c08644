using System;

/// <summary>
/// Label text for members. The NotNull marker on the constructor argument and property says the
/// text is never null.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
public sealed class LabelAttribute : Attribute
{
    private readonly string text;

    public LabelAttribute([NotNull] string text)
    {
        this.text = text;
    }

    [NotNull]
    public string Text
    {
        get
        {
            return this.text;
        }
    }
}
