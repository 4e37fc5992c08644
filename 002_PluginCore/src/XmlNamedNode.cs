/*
 * File-tree node with a name and optional and multiple-occurrence flags; it serializes through the
 * base class unchanged and returns a decoded string as its tag name.
 */
using System.Xml.Linq;

internal sealed class XmlNamedNode : FileNode
{
  private readonly bool isOptional;
  private readonly bool allowsMultiple;

  public XmlNamedNode(string name, bool isOptional = false, bool allowsMultiple = false)
    : base(name)
  {
    this.isOptional = isOptional;
    this.allowsMultiple = allowsMultiple;
  }

  public override XElement ToXml(Vector3D vector)
  {
    return base.ToXml(vector);
  }

  public override string GetTagName()
  {
    return StringResolver.Decode(344140163);
  }
}
