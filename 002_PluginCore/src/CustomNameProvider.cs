/// <summary>
/// Supplies "file" as the content name for box uploads.
/// </summary>
internal sealed class CustomNameProvider : BoxUpload.ContentNameProvider
{
	protected override string GetContentName()
	{
		return "file";
	}
}
