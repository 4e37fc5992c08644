/*
 * Holds one root Polygon plus a list of child Polygons and round-trips them through XML. ToXml
 * writes an AutoCADExport element, with the root under MetaData and each child under BoxData.
 * FromXml reads back elements named GenericModelFile from those two sections.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class NodeTree
{
	private Polygon root;

	private List<Polygon> children = new List<Polygon>();

	public NodeTree(List<Double2> points)
	{
		Initialize(points);
	}

	public NodeTree()
	{
	}

	/// <summary>
	/// A root must be set first, through the points constructor, Initialize or SetRoot.
	/// </summary>
	public Bounds2D CreateResult()
	{
		return root.GetSpatialIndex();
	}

	public Polygon GetRoot()
	{
		return root;
	}

	public void SetRoot(Polygon polygon)
	{
		root = polygon;
	}

	public List<Polygon> GetChildren()
	{
		return children;
	}

	public void SetChildren(List<Polygon> polygons)
	{
		children = polygons;
	}

	public void Initialize(List<Double2> points)
	{
		root = new Polygon(points);
	}

	public void AddChildFromEntries(List<Double2> points)
	{
		children.Add(new Polygon(points));
	}

	public void AddChild(Polygon polygon)
	{
		// Null polygons are ignored here, unlike AddChildFromEntries, which always adds.
		if (polygon != null)
		{
			children.Add(polygon);
		}
	}

	public XElement ToXml()
	{
		XElement export = new XElement("AutoCADExport");
		XElement metaData = new XElement("MetaData");
		metaData.Add(root.ToXml());
		XElement boxData = new XElement("BoxData");
		foreach (Polygon child in children)
		{
			XElement content = child.ToXml();
			boxData.Add(content);
		}
		export.Add(metaData);
		export.Add(boxData);
		return export;
	}

	public static NodeTree FromXml(XElement element)
	{
		// Both MetaData and BoxData must be present, while a missing root element only leaves the
		// root unset.
		XElement metaData = element.Element("MetaData");
		XElement boxData = element.Element("BoxData");
		NodeTree tree = new NodeTree();
		XElement rootElement = metaData.Element("GenericModelFile");
		if (rootElement != null)
		{
			tree.SetRoot(Polygon.FromXml(rootElement));
		}
		foreach (XElement item in boxData.Elements("GenericModelFile"))
		{
			tree.AddChild(Polygon.FromXml(item));
		}
		return tree;
	}
}
