using System;
using Autodesk.Revit.DB;

/// <summary>
/// Marks a method parameter with an AssertionConditionType, read back through GetTag.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Parameter)]
public sealed class AssertionConditionAttribute : System.Attribute
{
    private readonly AssertionConditionType tag;

    public AssertionConditionAttribute(AssertionConditionType tag)
    {
        this.tag = tag;
    }

    public AssertionConditionType GetTag()
    {
        return tag;
    }
}
