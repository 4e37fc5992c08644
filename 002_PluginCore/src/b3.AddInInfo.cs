using System.Runtime.CompilerServices;

public sealed class AddInInfo : FileNode
{
    public AddInInfo(string filePath) : base(filePath)
    {
    }

    [SpecialName]
    public override string GetTagName()
    {
        return StringResolver.Decode(344093781);
    }
    [SpecialName]
    public override string GetTypedTagName()
    {
        return StringResolver.Decode(344093781);
    }
}
