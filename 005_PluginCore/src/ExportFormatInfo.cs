using Autodesk.Revit.UI;


/// <summary>
/// Supplies the format's identifier and source tag from the string table.
/// </summary>
public sealed class ExportFormatInfo : FileReference2
{
	[System.Runtime.CompilerServices.SpecialName]
	public override string __n87147915ccef93ea914a3889()
	{
		return StringTable.cxg(-417520585);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetSourceTag()
	{
		return StringTable.cxg(-417520615);
	}
}
