using System.Xml.Linq;

internal sealed partial class XmlTreeBuilder : INavigationHandler
{
	private XElement root;
	private readonly XDocument document = new XDocument(
		new XDeclaration(StringResolver.Decode(344066667),
						 StringResolver.Decode(344066705),
						 StringResolver.Decode(344066717)));

	/// <summary>
	/// The root element is added once, and Handle appends each node under it in call order.
	/// </summary>
	public XmlTreeBuilder(LocationRecord a)
	{
		root = a.ToXElement();
		GetDocument().Add(root);
	}

	public XDocument GetDocument()
	{ return document; }

	public void Handle(SceneNode a)
	{ root.Add(a.ToXElement()); }
}
