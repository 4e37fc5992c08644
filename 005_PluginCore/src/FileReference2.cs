/// <summary>
/// Abstract base for a file reference that turns itself into an XML element in three ways.
/// ToXmlBasic names the element from the abstract JPath, and ToXmlTagged names it from
/// GetTargetTag. Both write the path, or a fixed marker for external files plus the bare file name;
/// the tagged form leaves out the file name for one tag from the string table. ToXmlAnnotated names
/// the element from GetSourceTag and writes only the file name and a report attribute. Subclasses
/// may override both tag getters.
/// </summary>
public abstract class FileReference2
{
    public string FilePath;

    public bool IsExternal;

    private readonly string jpath;
    private readonly string batchgen;

    public abstract string JPath();

    public FileReference2(string path)
    {
        FilePath = path;
    }

    public virtual string GetSourceTag()
    {
        return batchgen;
    }

    public virtual string GetTargetTag()
    {
        return jpath;
    }

    public virtual System.Xml.Linq.XElement ToXmlBasic(Point3D point)
    {
        var item = new System.Xml.Linq.XElement(JPath());

        item.SetAttributeValue("filepath", IsExternal ? "snippet_only" : FilePath);

        if (IsExternal)
            item.SetAttributeValue("filename", System.IO.Path.GetFileName(FilePath));

        return item;
    }

    public virtual System.Xml.Linq.XElement ToXmlTagged(Point3D point)
    {
        var item = new System.Xml.Linq.XElement(GetTargetTag());

        item.SetAttributeValue("filepath", IsExternal ? "snippet_only" : FilePath);

        if (IsExternal && GetTargetTag() != StringTable.GetString(-417505677))
            item.SetAttributeValue("filename", System.IO.Path.GetFileName(FilePath));

        return item;
    }

    public virtual System.Xml.Linq.XElement ToXmlAnnotated(string jsonPath)
    {
        var item = new System.Xml.Linq.XElement(GetSourceTag());
        item.SetAttributeValue("filepath", System.IO.Path.GetFileName(FilePath));
        item.SetAttributeValue("report", jsonPath);
        return item;
    }
}
