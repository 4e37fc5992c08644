/*
 * Attribute holding one name string, allowed on fields, parameters and properties and exposed
 * read-only through Name.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property)]
public sealed class NameAttribute : Attribute
{
    private readonly string _value;

    public NameAttribute([NotNull] string value)
    {
        _value = value;
    }

    [CanBeNull]
    public string Name
    {
        get { return _value; }
    }
}
