/// <summary>
/// The comments window: opens the host's comments page for a site.
/// </summary>
internal sealed class ResourceNameProvider : BoxUpload.ContentNameProvider
{
	public ResourceNameProvider(ServiceWebView view, int siteId, string hostTitle) : base(view, siteId, hostTitle)
	{
	}

	protected override string GetContentName()
	{
		return "comments";
	}
}
