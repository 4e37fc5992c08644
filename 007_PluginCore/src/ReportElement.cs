/*
 * Scene node whose name is a decoded resource string and whose XML comes unchanged from the base
 * node.
 */
using System.Xml.Linq;

internal sealed class ReportElement : SceneNode
{
    public override string GetNodeName()
    {
        return ResourceDecoder.GetString(1125796215);
    }

    public override XElement ToXElement()
    {
        return base.ToXElement();
    }
}
