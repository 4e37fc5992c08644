using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class TagAttribute : Attribute
{
    private readonly string tag;

    /// <summary>
    /// AllowMultiple lets a member carry several tags, each with one string.
    /// </summary>
    public TagAttribute([Data] string tag)
    {
        this.tag = tag;
    }

    [Data]
    public string Tag
    {
        get
        {
            return tag;
        }
    }
}
