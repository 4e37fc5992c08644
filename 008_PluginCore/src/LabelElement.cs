/*
 * Scene node whose node name comes from Strings.fbt and whose XML form is exactly the base
 * class's.
 */
using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class LabelElement : SceneNode
{
    [SpecialName]
    public override string GetNodeName()
    {
        return Strings.fbt(-144745505);
    }

    public override XElement ToXElement()
    {
        return base.ToXElement();
    }
}
