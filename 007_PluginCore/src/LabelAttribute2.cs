/*
 * An attribute that attaches a text label to methods, properties, fields or parameters, storing it
 * at construction and returning it through Label.
 */
using System;

[AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter)]
public sealed class LabelAttribute2 : System.Attribute
{

    /// <summary>
    /// Set only by the constructor, so each attribute instance keeps one label.
    /// </summary>
    readonly string _name;

    // This is a positional argument
    public LabelAttribute2([NotNull] string name)
    {
        _name = name;

    }

    [CanBeNull]
    public string Label
    {
        get { return _name; }
    }
}
