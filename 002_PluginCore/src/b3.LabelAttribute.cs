using System;

[AttributeUsage(AttributeTargets.All, Inherited = false), ServiceBinding(HandlerType.All)]
public sealed class LabelAttribute : Attribute
{
    private readonly string label;
    public LabelAttribute([Data] string a)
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
