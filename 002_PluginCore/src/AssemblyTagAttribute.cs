/*
 * Defines a repeatable assembly-level attribute that stores one string given at construction and
 * returns it unchanged through Tag.
 */
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    readonly string tag;

    public AssemblyTagAttribute([NotNull] string embedResource)
    {
        this.tag = embedResource;
    }

    [NotNull]
    public string Tag
    {
        get
        {
            return tag;
        }
    }
}
