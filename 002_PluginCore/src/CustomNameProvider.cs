/// <summary>
/// A content name provider that always reports the fixed content name "file".
/// </summary>
internal sealed class CustomNameProvider : BoxUpload.ContentNameProvider
{
	public CustomNameProvider(ServiceWebView view, int siteId, int mode, string hostTitle) : base(view, siteId, mode, hostTitle)
	{
	}

	protected override string GetContentName()
	{
		return "file";
	}
}
