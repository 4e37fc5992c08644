/// <summary>
/// Wraps an import file path in a FileReference2 and returns one lookup-table string as both its
/// path key and its target tag.
/// </summary>
internal sealed class ImportFormatInfo : FileReference2
{
	public ImportFormatInfo(string path) : base(path)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string JPath()
	{
		return StringTable.cxg(-417520661);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTargetTag()
	{
		return StringTable.cxg(-417520661);
	}
}
