using System;

/// <summary>
/// May be applied more than once to the same member.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class NameAttribute2 : Attribute
{
    private readonly string name;

    public NameAttribute2([Data] string name)
    {
        this.name = name;
    }

    [Data]
    public string Name
    {
        get { return name; }
    }
}
