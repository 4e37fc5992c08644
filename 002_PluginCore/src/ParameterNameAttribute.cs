using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterNameAttribute : Attribute
{
    private readonly string name;
    public ParameterNameAttribute([NotNull] string value)
    {
        name = value;
    }

    [CanBeNull]
    public string Value
    {
        get
        {
            return name;
        }
    }
}
