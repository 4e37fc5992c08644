using System;

namespace BoxUpload
{
    /// <summary>
    /// A web window that opens one page of the host for a site: hostTitle/siteId/contentName, then
    /// the mode. Subclasses name the page through GetContentName.
    /// </summary>
    public abstract class ContentNameProvider : WebViewWindowBase
    {
        private const int WindowHeight = 700;

        private const int WindowWidth = 900;

        protected ContentNameProvider(ServiceWebView view, int siteId, int mode, string hostTitle)
            : base(view, WindowHeight, WindowWidth)
        {
            NavigateTo(JoinUrlParts(new string[] { hostTitle, siteId.ToString(), GetContentName(), mode.ToString() }));
        }
    }
}
