/*
 * Two attributes, each storing one string given at construction and exposing it read-only:
 * MethodTagAttribute goes on methods, AssemblyLabelAttribute on assemblies.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodTagAttribute : Attribute
{
    private readonly string _Tag;
    public MethodTagAttribute([NotNull] string Tag)
    {
        _Tag = Tag;
    }
    [CanBeNull]
    public string Tag
    {
        get { return _Tag; }
    }
}

/// <summary>
/// AllowMultiple lets one assembly carry several labels.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyLabelAttribute : Attribute
{
    private readonly string _Name;
    public AssemblyLabelAttribute([NotNull] string Name)
    {
        _Name = Name;
    }
    [NotNull]
    public string Name
    {
        get { return _Name; }
    }
}
