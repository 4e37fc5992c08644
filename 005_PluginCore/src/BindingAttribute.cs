/*
 * Marks a parameter with a ValueSource fixed at construction and returned by GetSource.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class BindingAttribute : Attribute
{
    private readonly ValueSource source;

    public BindingAttribute(ValueSource source)
    {
        this.source = source;
    }

    public ValueSource GetSource()
    {
        return this.source;
    }
}
