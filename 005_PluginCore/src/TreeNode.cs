/*
 * Base class for tree nodes: each holds its own list of children that AddChild fills. By default a
 * node serialises to an empty element named ElementName, and the children are not written.
 */
using System.Collections.Generic;
using System.Xml.Linq;

abstract class TreeNode
{
  public bool IsLocked;
  private List<TreeNode> children;

  public abstract string ElementName { get; }

  protected TreeNode()
  {
    children = new List<TreeNode>();
  }

  protected List<TreeNode> GetChildren()
  {
    return children;
  }

  public virtual XElement ToXml()
  {
    return new XElement( ElementName );
  }

  public virtual void AddChild( TreeNode child )
  {
    GetChildren().Add( child );
  }
}
