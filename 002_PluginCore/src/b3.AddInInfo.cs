using System.Runtime.CompilerServices;

public sealed class AddInInfo : ProjectItem
{
    public AddInInfo(string filePath) : base(filePath)
    {
    }

    [SpecialName]
    public override string GetElementName()
    {
        return StringResolver.Decode(344093781);
    }
    [SpecialName]
    public override string GetItemElementName()
    {
        return StringResolver.Decode(344093781);
    }
}
