/// <summary>
/// Holds the label, source and path strings for an import. The constructor sets label and source
/// through their setters and path through its property, without checking any value.
/// </summary>
internal sealed class ImportSource
{
	private string label;

	private string source;

	private string path;

	public ImportSource(string label, string source, string path)
	{
		SetLabel(label);
		SetSource(source);
		Path = path;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public string GetSource()
	{
		return source;
	}

	public void SetSource(string value)
	{
		source = value;
	}

	public string Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
		}
	}
}
