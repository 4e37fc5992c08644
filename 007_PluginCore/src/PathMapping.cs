/// <summary>
/// Groups three strings set together by the constructor: name becomes the source, label becomes the
/// target, and path is kept as Path.
/// </summary>
internal sealed class PathMapping
{
	private string source;

	private string target;

	public string GetSource() => this.source;

	public void SetSource(string value)
	{
		this.source = value;
	}

	public string GetTarget() => this.target;

	public void SetTarget(string value)
	{
		this.target = value;
	}

	public string Path {get; set; }

	public PathMapping(string name, string label, string path)
	{
		SetSource(name);
		SetTarget(label);
		Path = path;
	}
}
