/// <summary>
/// A name-provider node for a path, returning one decoded string as its tag name and another as its
/// node name.
/// </summary>
internal sealed class DescriptorItem : DefaultNameProvider
{
    public DescriptorItem(string path) : base(path)
    {
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344094051);
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344094103);
    }
}
