/*
 * Serves as an abstract tree node for XML export. It has a name supplied by subclasses, a
 * selection flag and a child list. The base ToXElement emits only an empty element named by
 * GetNodeName and leaves the children out.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal abstract class SceneNode
{
    public bool IsSelected;
    private List<SceneNode> children;

    public abstract string GetNodeName();

    protected SceneNode() => this.SetChildren(new List<SceneNode>());

    protected List<SceneNode> GetChildren() => this.children;

    private void SetChildren(List<SceneNode> value) => this.children = value;

    public virtual XElement ToXElement() => new XElement((XName)this.GetNodeName());

    public virtual void AddChild(SceneNode child) => this.GetChildren().Add(child);
}
