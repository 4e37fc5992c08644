/// <summary>
/// A file node whose XML tag is "commandTitles" and whose node name is "CommandTitles".
/// </summary>
internal sealed class CommandTitles : FileNode
{
	public CommandTitles(string path) : base(path)
	{
	}

	public override string GetTagName()
	{
		return "commandTitles";
	}

	public override string GetNodeName()
	{
		return "CommandTitles";
	}
}
