/*
 * An assembly-level attribute that may be applied more than once. It holds the two strings given
 * to its constructor and returns them unchanged through read-only properties. The constructor
 * itself does not check for null.
 */
using System;

[AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class MetadataAttribute : System.Attribute
{
    private readonly string first;
    private readonly string second;

    public MetadataAttribute([NotNull] string firstValue,
                 [NotNull] string secondValue)
    {
        first = firstValue;
        second = secondValue;
    }

    [NotNull]
    public string FirstValue
    {
        get { return first; }
    }

    [NotNull]
    public string SecondValue
    {
        get { return second; }
    }
}
