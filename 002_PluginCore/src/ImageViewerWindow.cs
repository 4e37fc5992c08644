using System;
using System.Windows;
using BoxUpload;

/// <summary>
/// A web view dialog sized from the primary screen, at 70% of its height and 35% of its width
/// rounded down. It opens a page built from the base URL, an id and the content name. Later
/// navigation builds URLs from the base URL, the given path and the same content name.
/// </summary>
internal sealed class ImageViewerWindow : WebViewDialog
{
    private readonly string _baseUrl;

    public ImageViewerWindow(ServiceWebView webView, int id, string baseUrl)
        : base(webView, (int)Math.Floor(SystemParameters.PrimaryScreenHeight * 0.7), (int)Math.Floor(SystemParameters.PrimaryScreenWidth * 0.35))
    {
        _baseUrl = baseUrl;
        // The same decoded separator goes before the id and before the content name.
        webView.Source = new Uri(_baseUrl + StringResolver.Decode(344105391) + id.ToString() + StringResolver.Decode(344105391) + GetContentName());
    }

    protected sealed override string GetContentName()
    {
        return StringResolver.Decode(344113857);
    }

    public override void OnLoaded(object sender, EventArgs e)
    {
        base.OnLoaded(sender, e);
    }

    public override void NavigateTo(string path)
    {
        string url = JoinUrlParts(new string[] { _baseUrl, path, GetContentName() });
        base.NavigateTo(url);
    }
}
