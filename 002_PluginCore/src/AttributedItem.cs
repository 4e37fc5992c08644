/*
 * Writes a file-backed node as a Model element; when Comment holds visible text, it is added as
 * the Name attribute.
 */
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

sealed class AttributedItem : FileNode
{
    public string Comment;

    public AttributedItem(string path) : base(path)
    {
    }

    #region Serialization

    public override XElement ToXml(Vector3D context)
    {
        XElement root = base.ToXml(context);

        // A null, empty or whitespace-only Comment adds no attribute.
        if (!string.IsNullOrWhiteSpace(Comment))
        {
            root.SetAttributeValue("Name", Comment);
        }
        return root;
    }
    #endregion Serialization
    #region XmlWriting

    public override string GetTagName() { return "Model"; }

    #endregion XmlWriting
}
