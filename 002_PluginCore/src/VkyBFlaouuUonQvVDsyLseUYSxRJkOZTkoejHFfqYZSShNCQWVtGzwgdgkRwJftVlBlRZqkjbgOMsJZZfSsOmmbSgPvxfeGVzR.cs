/*
 * Serializes a project item into three shapes of XML element. ToXml and ToItemXml take their
 * element names from GetElementName and GetItemElementName. They write FilePath into one attribute
 * when the item is not a file. For a file, they write a fixed marker there plus the bare file name
 * in a second attribute, and ToItemXml leaves out that file name for one particular element name.
 * ToRootXml, named by GetRootName, always writes the bare file name and the given value.
 */
using System;
using System.IO;
using System.Xml.Linq;

public abstract class ProjectItem
{
    public string FilePath;
    public bool IsFile;
    private readonly string rootName;
    private readonly string itemElementName;

    public abstract string GetElementName();

    public ProjectItem(string filePath)
    {
        FilePath = filePath;
    }

    public virtual string GetRootName()
    {
        return rootName;
    }

    public virtual string GetItemElementName()
    {
        return itemElementName;
    }

    public virtual XElement ToXml(Vector3D version)
    {
        var element = new XElement(GetElementName());
        element.SetAttributeValue(StringResolver.Decode(344094091), IsFile ? StringResolver.Decode(344094132) : FilePath);
        if (IsFile)
        {
            element.SetAttributeValue(StringResolver.Decode(344094127), Path.GetFileName(FilePath));
        }
        return element;
    }

    public virtual XElement ToItemXml(Vector3D version)
    {
        var element = new XElement(GetItemElementName());
        element.SetAttributeValue(StringResolver.Decode(344094091), IsFile ? StringResolver.Decode(344094132) : FilePath);
        if (IsFile && GetItemElementName() != StringResolver.Decode(344066509))
        {
            element.SetAttributeValue(StringResolver.Decode(344094127), Path.GetFileName(FilePath));
        }
        return element;
    }

    public virtual XElement ToRootXml(string value)
    {
        var element = new XElement(GetRootName());
        element.SetAttributeValue(StringResolver.Decode(344094091), Path.GetFileName(FilePath));
        element.SetAttributeValue(StringResolver.Decode(344094144), value);
        return element;
    }
}
