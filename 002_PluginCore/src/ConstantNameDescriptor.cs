internal sealed class ConstantNameDescriptor : FileNode
{
    /// <summary>
    /// Tag and type names are the same string.
    /// </summary>
    public override string GetTagName()
    {
        return StringResolver.Decode(344093781);
    }

    public override string GetTypeName()
    {
        return StringResolver.Decode(344093781);
    }
}
