using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterNameAttribute : Attribute
{
    private readonly string name;
    public ParameterNameAttribute([NotNull] string value)
    {
        name = value;
    }

    [ResourceKey]
    public string Value
    {
        get
        {
            return name;
        }
    }
}
