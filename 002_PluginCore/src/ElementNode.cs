/*
 * A HashedFileElement variant that supplies its own node name and keeps the base XML conversion
 * unchanged.
 */
using System.Xml.Linq;

internal sealed class ElementNode : HashedFileElement
{
	public override string GetNodeName()
	{
		return StringResolver.Decode(344087777);
	}

	public override XElement ToXElement()
	{
		return base.ToXElement();
	}
}
