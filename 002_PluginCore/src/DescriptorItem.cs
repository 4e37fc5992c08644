internal sealed class DescriptorItem : DefaultNameProvider
{
    public override string GetTagName()
    {
        return StringResolver.Decode(344094051);
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344094103);
    }
}
