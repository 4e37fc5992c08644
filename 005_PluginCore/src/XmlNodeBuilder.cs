/// <summary>
/// Abstract base that keeps a presenter for subclasses to read through GetSource. It builds a root
/// XElement whose attributes all come from abstract hooks: BuildDate, UserRef and Category from
/// string hooks, and BuildTime from the integer GetWeight.
/// </summary>
internal abstract class XmlNodeBuilder<TPresenter> where TPresenter : class
{
	private readonly TPresenter presenter;

	protected XmlNodeBuilder(TPresenter presenter)
	{
		this.presenter = presenter;
	}

	protected TPresenter GetSource()
	{
		return presenter;
	}

	public virtual System.Xml.Linq.XElement GetFormAsXElement()
	{
		var root = new System.Xml.Linq.XElement("CalbedexBIM");
		root.Add(new System.Xml.Linq.XAttribute("BuildDate", GetBuildDate()));
		root.Add(new System.Xml.Linq.XAttribute("BuildTime", GetWeight()));
		root.Add(new System.Xml.Linq.XAttribute("UserRef", GetUserRef()));
		root.Add(new System.Xml.Linq.XAttribute("Category", AddFormAttributesToXml()));
		return root;
	}

	protected abstract string GetBuildDate();
	protected abstract int GetWeight();
	protected abstract string GetUserRef();
	protected abstract int GetSortOrder();
	protected abstract string AddFormAttributesToXml();
}
