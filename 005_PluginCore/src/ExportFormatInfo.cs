/*
 * Wraps an export file path in a FileReference2, supplying fixed lookup-table strings as its path
 * key and its source tag.
 */
using Autodesk.Revit.UI;


public sealed class ExportFormatInfo : FileReference2
{
	public ExportFormatInfo(string path) : base(path)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string JPath()
	{
		return StringTable.cxg(-417520585);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetSourceTag()
	{
		return StringTable.cxg(-417520615);
	}
}
