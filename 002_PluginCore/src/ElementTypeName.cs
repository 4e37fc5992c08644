/*
 * A file-backed node whose XML tag is Sensor; everything else comes from FileNode.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

class ElementTypeName : FileNode
{
    public ElementTypeName(string filePath) : base(filePath)
    {
    }

    #region XmlWriting

    public override string GetTagName() { return "Sensor"; }

    #endregion XmlWriting
}
