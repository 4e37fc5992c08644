/*
 * Attribute carrying one label string, repeatable on assemblies, properties and fields; the value
 * is fixed at construction.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute6 : Attribute
{
    private readonly string label;

    public LabelAttribute6([NotNull] string label)
    {
        this.label = label;
    }

    [NotNull]
    public string Label
    {
        get { return label; }
    }
}
