/// <summary>
/// File element whose node name is a fixed string, whatever the file path.
/// </summary>
internal sealed class NameProvider : HashedFileElement
{
	public NameProvider(string filePath) : base(filePath)
	{
	}

	public override string GetNodeName()
	{
		return StringResolver.Decode(344142535);
	}
}
