/// <summary>
/// A FileNode for a file path whose tag and node names are two fixed resolved strings.
/// </summary>
public sealed class NamedEntity : FileNode
{
	public NamedEntity(string filePath) : base(filePath)
	{
	}

	public override string GetTagName()
	{
		return StringResolver.Decode(344093887);
	}

	public override string GetNodeName()
	{
		return StringResolver.Decode(344093914);
	}
}
