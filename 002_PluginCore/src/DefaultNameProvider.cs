/// <summary>
/// A package file named by its path, under a fixed tag: ExportUtilities's grid lines, and the
/// base of DescriptorItem.
/// </summary>
internal class DefaultNameProvider : FileNode
{
    public DefaultNameProvider(string path) : base(path)
    {
    }

    public override string GetTagName()
    {
        return StringTable.cxg(-417520821);
    }
}
