using System.Runtime.CompilerServices;

public sealed class AddInInfo : ProjectItem
{
    [SpecialName]
    public override string GetElementName()
    {
        return StringResolver.Decode(344093781);
    }
    [SpecialName]
    public override string GetDisplayName()
    {
        return StringResolver.Decode(344093781);
    }
}
