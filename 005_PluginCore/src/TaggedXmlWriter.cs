/*
 * ExportFile subclass that stores two option flags, both false by default. It passes ToXml
 * straight to the base class and returns a fixed table string from __n87147915ccef93ea914a3889.
 */
using System.Xml.Linq;

internal sealed class TaggedXmlWriter : ExportFile
{
    private readonly bool firstOption;
    private readonly bool secondOption;

    public TaggedXmlWriter(string path, bool firstOption = false, bool secondOption = false) : base(path)
    {
        this.firstOption = firstOption;
        this.secondOption = secondOption;
    }

    public override XElement ToXml(Point3D point)
    {
        return base.ToXml(point);
    }

    public override string __n87147915ccef93ea914a3889()
    {
        return StringTable.cxg(-417563075);
    }
}
