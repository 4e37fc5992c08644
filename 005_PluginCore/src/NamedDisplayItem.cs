/// <summary>
/// Export file whose display name comes from a fixed StringTable entry.
/// </summary>
internal class NamedDisplayItem : ExportFile
{
    public override string GetDisplayName()
    {
        return StringTable.cxg(-417520821);
    }
}
