/// <summary>
/// The comments window: opens the host's comments page for a site.
/// </summary>
internal sealed class ResourceNameProvider : BoxUpload.ContentNameProvider
{
	public ResourceNameProvider(ServiceWebView view, int siteId, string hostTitle) : base(view, siteId, hostTitle)
	{
	}

	/// <summary>
	/// The comments page that the docked comments pane opens for a site (ImageView.SetImageSource's
	/// default page, under the same host title and site id).
	/// </summary>
	protected override string GetContentName()
	{
		return StringResolver.Decode(344113857);
	}
}
