/// <summary>
/// The identifier and the title both return the same string.
/// </summary>
internal sealed class ImportFormatInfo : ExportFile
{
	[System.Runtime.CompilerServices.SpecialName]
	public override string __n87147915ccef93ea914a3889()
	{
		return StringTable.cxg(-417520661);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Title()
	{
		return StringTable.cxg(-417520661);
	}
}
