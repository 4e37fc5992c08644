using System;

[AttributeUsage(AttributeTargets.All, Inherited = false), MeansImplicitUse(ImplicitUseTargetFlags.WithMembers)]
public sealed class LabelAttribute : Attribute
{
    private readonly string label;
    public LabelAttribute([NotNull] string a)
    {
        this.label = a;
    }
    [CanBeNullAttribute]
    public string Label
    {
        get
        {
            return this.label;
        }
    }
}
