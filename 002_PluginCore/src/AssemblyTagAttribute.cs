using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    readonly string tag;

    public AssemblyTagAttribute([DataAttribute] string embedResource)
    {
        this.tag = embedResource;
    }

    [DataAttribute]
    public string Tag
    {
        get
        {
            return tag;
        }
    }
}
