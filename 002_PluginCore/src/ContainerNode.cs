/*
 * Holds ChildItem nodes for export and writes them out as XML. AddChild accepts only ChildItem
 * instances whose lbk() value differs from every current child's, then passes them to the base
 * class. ToXElement builds the base element and appends each child's XML in order.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class ContainerNode : SceneNode
{
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetNodeName()
    {
        return "3D View Exporter";
    }

    public sealed override void AddChild(SceneNode worker)
    {
        var castedWorker = worker as ChildItem;
        if (castedWorker == null)
        {
            throw new InvalidCastException(string.Format("Unable to cast type \"{0}\" to \"{1}\" from object of type \"{2}\"", 
                "ndd65662b03e07a8e67201f0", 
                typeof(ChildItem), 
                worker.GetType().Name));
        }

        if (GetChildren().Cast<ChildItem>().Any(
            existingView => existingView.lbk() == castedWorker.lbk()))
        {
            throw new ArgumentException(
                "Cannot upload two 3D Views with the same name.");
        }

        base.AddChild(castedWorker);

    }
    public override XElement ToXElement()
    {
        // With no children the result is null, not an empty element.
        if (GetChildren().Any() == false)
        {
            return null;
        }

        var parentNode = base.ToXElement();
        foreach (ChildItem child in GetChildren().Cast<ChildItem>())
        {
            parentNode.Add(child.ToXElement());
        }

        return parentNode;
    }
}
