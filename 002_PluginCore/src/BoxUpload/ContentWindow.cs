namespace BoxUpload
{
    /// <summary>
    /// A web window sized by width and height; the page it shows is named by the subclass through
    /// GetContentName.
    /// </summary>
    public abstract class ContentWindow : WebViewWindowBase
    {
        protected ContentWindow(ServiceWebView view, int width, int height)
            : base(view, height, width)
        {
        }
    }
}
