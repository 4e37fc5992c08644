using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Holds one root polygon and a list of child polygons, and round-trips them through
/// "AutoCADExport" XML.
/// </summary>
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
	/// Throws if no root has been set.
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
		if (polygon != null)
		{
			children.Add(polygon);
		}
	}

	public XElement ToXml()
	{
		XElement xElement = new XElement("AutoCADExport");
		XElement xElement2 = new XElement("MetaData");
		// The root goes under MetaData and the children under BoxData; FromXml reads them back
		// from these same element names.
		xElement2.Add(root.ToXml());
		XElement xElement3 = new XElement("BoxData");
		foreach (Polygon child in children)
		{
			XElement content = child.ToXml();
			xElement3.Add(content);
		}
		xElement.Add(xElement2);
		xElement.Add(xElement3);
		return xElement;
	}

	/// <summary>
	/// Throws if MetaData or BoxData is missing. A missing root entry leaves the root null, and
	/// null children are skipped by AddChild.
	/// </summary>
	public static NodeTree FromXml(XElement element)
	{
		XElement xElement = element.Element("MetaData");
		XElement xContainer = element.Element("BoxData");
		NodeTree tree = new NodeTree();
		XElement xElement2 = xElement.Element("GenericModelFile");
		if (xElement2 != null)
		{
			tree.SetRoot(Polygon.FromXml(xElement2));
		}
		foreach (XElement item in xContainer.Elements("GenericModelFile"))
		{
			tree.AddChild(Polygon.FromXml(item));
		}
		return tree;
	}
}
