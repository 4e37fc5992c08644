/*
 * Assembly-level attribute holding a required primary string and an optional secondary one.
 * AllowMultiple lets one assembly carry several tags, and the one-argument constructor leaves
 * Secondary null.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    private readonly string primary;
    private readonly string secondary;

    public AssemblyTagAttribute([NotNull] string primary)
    {
        this.primary = primary;
    }

    public AssemblyTagAttribute([NotNull] string primary, string secondary)
    {
        this.primary = primary;
        this.secondary = secondary;
    }

    [NotNull]
    public string Primary
    {
        get { return primary; }
    }

    [CanBeNullAttribute]
    public string Secondary
    {
        get { return secondary; }
    }
}
