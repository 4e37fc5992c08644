/*
 * Attribute for properties that carries one boolean, fixed at construction and read back through
 * Value().
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public sealed class AspTypePropertyAttribute : Attribute
{
    private readonly bool _Value;

    public AspTypePropertyAttribute(bool value)
    {
        _Value = value;
    }

    public bool Value()
    {
        return _Value;
    }
}
