/*
 * Base for path-holding nodes that turn themselves into XElements, with subclasses supplying
 * GetTagName. The three ToXml variants differ in where the tag name comes from and in how a linked
 * node reports its path.
 */
using System.Xml.Linq;

public abstract class FileNode
{
    public FileNode(string path)
    {
        this.Path = path;
    }

    public virtual string GetNodeName()
    {
        return this.nodeName;
    }

    public virtual string GetTypedTagName()
    {
        return this.typedName;
    }

    public string Path;

    public bool IsLinked;

    private readonly string nodeName;

    private readonly string typedName;

    public abstract string GetTagName();

    public virtual XElement ToXml(Vector3D vector)
    {
        XElement xelement = new XElement(GetTagName());
        // A linked node writes a fixed decoded value in place of its full path, and the attribute
        // that follows then carries only the file-name part of Path.
        xelement.SetAttributeValue(StringResolver.Decode(344094091), IsLinked ? StringResolver.Decode(344094132) : Path);
        if (IsLinked)
        {
            xelement.SetAttributeValue(StringResolver.Decode(344094127), System.IO.Path.GetFileName(Path));
        }
        return xelement;
    }

    public virtual XElement ToXmlTyped(Vector3D vector)
    {
        var xelement = new XElement(GetTypedTagName());
        xelement.SetAttributeValue(StringResolver.Decode(344094091), IsLinked ? StringResolver.Decode(344094132) : Path);
        // Same as ToXml, except the file-name attribute is skipped when the typed tag name equals
        // one specific decoded name.
        if (IsLinked && GetTypedTagName() != StringResolver.Decode(344066509))
        {
            xelement.SetAttributeValue(StringResolver.Decode(344094127), System.IO.Path.GetFileName(Path));
        }
        return xelement;
    }

    public virtual XElement ToXmlWithValue(string value)
    {
        var xelement = new XElement(GetNodeName());
        // Unlike the other two methods, this always writes just the file name next to the given
        // value, whatever IsLinked is.
        xelement.SetAttributeValue(StringResolver.Decode(344094091), System.IO.Path.GetFileName(Path));
        xelement.SetAttributeValue(StringResolver.Decode(344094144), value);
        return xelement;
    }
}
