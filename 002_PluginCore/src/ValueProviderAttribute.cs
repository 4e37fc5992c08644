/*
 * Attribute carrying one name string, repeatable on properties, fields and parameters; the value
 * is fixed at construction.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class ValueProviderAttribute : Attribute
{
    private readonly string name;

    public ValueProviderAttribute([NotNull] string name)
    {
        this.name = name;
    }

    [NotNull]
    public string Name
    {
        get { return name; }
    }
}
