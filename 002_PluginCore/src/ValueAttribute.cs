using System;

/// <summary>
/// AllowMultiple lets one class carry several of these attributes.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class ValueAttribute : Attribute
{
    private readonly string _argumentValue;

    public ValueAttribute([Data] string argumentValue)
    {
        _argumentValue = argumentValue;
    }

    [Data]
    public string ArgumentValue
    {
        get { return _argumentValue; }
    }
}
