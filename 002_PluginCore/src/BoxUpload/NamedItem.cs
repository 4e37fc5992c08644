namespace BoxUpload
{
/// <summary>
/// The upload web window that FileUploadHandler opens: it supplies only the content name to its
/// base, and the page is opened later through NavigateToJoined (host title, folder id, content
/// name). Sized as ContentNameProvider's site pages.
/// </summary>
internal sealed class NamedItem : BoxUpload.ContentWindow
{
    public NamedItem(ServiceWebView view) : base(view, 900, 700)
    {
    }

    protected override string GetContentName()
    {
        return StringResolver.Decode(344105114);
    }
}
}
