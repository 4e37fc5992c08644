/// <summary>
/// A FileNode built from a path whose tag name and node name both come from encoded string
/// resources.
/// </summary>
internal sealed class CaptionProvider : FileNode
{
	public CaptionProvider(string path) : base(path)
	{
	}

	public override string GetTagName()
	{
		return StringResolver.Decode(344093577);
	}

	public override string GetNodeName()
	{
		return StringResolver.Decode(344093607);
	}
}
