/*
 * Method attribute carrying one label string, fixed at construction and read back through Label.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodLabelAttribute : Attribute
{
    private readonly string label;

    public MethodLabelAttribute([NotNull] string label)
    {
        this.label = label;
    }

    [CanBeNullAttribute]
    public string Label
    {
        get { return label; }
    }
}
