using System;

/// <summary>
/// May be applied to an assembly several times, holding one value pair each.
/// </summary>
[AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class MetadataAttribute : System.Attribute
{
    private readonly string first;
    private readonly string second;

    public MetadataAttribute([Info] string firstValue,
                 [Info] string secondValue)
    {
        first = firstValue;
        second = secondValue;
    }

    [Info]
    public string FirstValue
    {
        get { return first; }
    }

    [Info]
    public string SecondValue
    {
        get { return second; }
    }
}
