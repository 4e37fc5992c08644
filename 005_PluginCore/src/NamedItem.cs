/// <summary>
/// Overrides two FileNode members to return fixed strings.
/// </summary>
internal sealed class NamedItem : FileNode
{
    public NamedItem(string path) : base(path)
    {
    }

    public override string GetTagName()
    {
        return StringTable.cxg(-417520895);
    }

    public override string GetTypedTagName()
    {
        return StringTable.cxg(-417520796);
    }
}
