/*
 * Assembly-level attribute carrying one plugin name. Several may be applied to the same assembly.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class PluginNameAttribute : Attribute
{
    private readonly string name;

    public PluginNameAttribute([NotNull] string name)
    {
        this.name = name;
    }

    [NotNull]
    public string Name
    {
        get { return name; }
    }
}
