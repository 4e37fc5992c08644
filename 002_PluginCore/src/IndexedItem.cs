/*
 * Project item whose XML adds an integer index attribute to the element that ProjectItem.ToXml
 * builds for the given offset.
 */
using System.Xml.Linq;

public sealed class IndexedItem : ProjectItem
{
	private int index;

	public IndexedItem(string name, int index) : base(name)
	{
		// The index is stored without any check, so zero and negative values are written as they
		// are.
		this.index = index;
	}

	public override string GetElementName()
	{
		return StringResolver.Decode(344093661);
	}

	public override string GetRootName()
	{
		return StringResolver.Decode(344093646);
	}

	public override XElement ToXml(Vector3D offset)
	{
		XElement element = base.ToXml(offset);
		element.SetAttributeValue(StringResolver.Decode(344094207), index);
		return element;
	}
}
