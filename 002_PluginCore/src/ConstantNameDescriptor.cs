/// <summary>
/// A file node whose tag name and typed tag name both return the same decoded string.
/// </summary>
public sealed class ConstantNameDescriptor : FileNode
{
    public ConstantNameDescriptor(string path) : base(path)
    {
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344093781);
    }

    public override string GetTypedTagName()
    {
        return StringResolver.Decode(344093781);
    }
}
