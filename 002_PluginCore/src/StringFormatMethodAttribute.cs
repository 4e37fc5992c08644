/*
 * Attribute for constructors, methods, properties or delegates that holds one label string, set by
 * the constructor and exposed read-only.
 */
using System;

#nullable disable
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
public sealed class StringFormatMethodAttribute : Attribute
{
    private readonly string label;

    public StringFormatMethodAttribute([NotNull] string label)
    {
        this.label = label;
    }

    [NotNull]
    public string Label
    {
        get
        {
            return label;
        }
    }
}
