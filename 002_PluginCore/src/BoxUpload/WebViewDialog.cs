using System;

namespace BoxUpload
{
    /// <summary>
    /// A web window sized by height and width that tells its subclass when it has loaded: the
    /// window's Loaded event calls OnLoaded.
    /// </summary>
    public abstract class WebViewDialog : WebViewWindowBase
    {
        protected WebViewDialog(ServiceWebView view, int height, int width)
            : base(view, height, width)
        {
            this.Loaded += (sender, e) => OnLoaded(sender, e);
        }

        public virtual void OnLoaded(object sender, EventArgs e)
        {
        }
    }
}
