/// <summary>
/// Overrides two FileReference2 members to return fixed strings.
/// </summary>
internal sealed class NamedItem : FileReference2
{
    public NamedItem(string path) : base(path)
    {
    }

    public override string JPath()
    {
        return StringTable.cxg(-417520895);
    }

    public override string GetTargetTag()
    {
        return StringTable.cxg(-417520796);
    }
}
