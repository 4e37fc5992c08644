using System;
using Autodesk.Revit.DB;

/// <summary>
/// Marks a method parameter with a CacheTag, read back through GetTag.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Parameter)]
public sealed class AssertionConditionAttribute : System.Attribute
{
    private readonly CacheTag tag;

    public AssertionConditionAttribute(CacheTag tag)
    {
        this.tag = tag;
    }

    public CacheTag GetTag()
    {
        return tag;
    }
}
