/*
 * Attaches a string tag to an assembly, property or field, allows several per target, and returns
 * the tag unchanged through Tag.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class TagAttribute : Attribute
{
    private readonly string tag;

    public TagAttribute([NotNull] string tag)
    {
        this.tag = tag;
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
