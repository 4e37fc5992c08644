using System.Xml.Linq;

internal sealed class TaggedXmlWriter : FileReference2
{
    private readonly bool firstOption;
    private readonly bool secondOption;

    /// <summary>
    /// Both options default to false; they are stored here but not read by the members shown.
    /// </summary>
    public TaggedXmlWriter(string path, bool firstOption = false, bool secondOption = false) : base(path)
    {
        this.firstOption = firstOption;
        this.secondOption = secondOption;
    }

    /// <summary>
    /// Adds nothing to the base output.
    /// </summary>
    public override XElement ToXmlBasic(Point3D point)
    {
        return base.ToXmlBasic(point);
    }

    public override string JPath()
    {
        return StringTable.cxg(-417563075);
    }
}
