/// <summary>
/// Overrides two ExportFile members to return fixed strings.
/// </summary>
internal sealed class NamedItem : ExportFile
{
    public override string __n87147915ccef93ea914a3889()
    {
        return StringTable.cxg(-417520895);
    }

    public override string __nd6fb66e48a85ff21b1c83596()
    {
        return StringTable.cxg(-417520796);
    }
}
