/*
 * Attribute that stores one label string and can be applied to a class several times.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class LabelAttribute : Attribute
{
    private readonly string label;

    public LabelAttribute([NotNull] string label)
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
