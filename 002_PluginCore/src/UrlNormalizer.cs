#pragma warning disable SYSLIB0011, SYSLIB0014, SYSLIB0044, SYSLIB0006

using System;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Web;

using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

#nullable enable

internal sealed class UrlNormalizer
{
    public static Action<MethodBase, string> LogAction = (_,_) => { };

    /// <summary>
    /// Matches a host holding ".calbedex." followed by the legacy port 11439 DownloadFile.aspx path
    /// with R_Key and R_Secret in the query; group 1 is the host prefix and group 3 the
    /// port-and-path tail.
    /// </summary>
    private static readonly Regex URI_REGEX_INVALID = new(@"([^""]*).calbedex\.(de|com|au|us)([^""]*:11439/DownloadFile.aspx[^""]*R_Key=[^""]*R_Secret=[^""]*)");

    /// <summary>
    /// Matches links that already carry the grid2.zenroto.de suffix after the calbedex domain;
    /// group 4 holds the tail, so StripSecondaryPattern keeps it through "$4".
    /// </summary>
    private static readonly Regex URI_REGEX_CORRECT = new(@"^^(.*).calbedex\.(de|com|au|us)\.(grid2\.zenroto\.de)(.*:11439/DownloadFile.aspx.*R_Key=.*R_Secret=.*)");

    /// <summary>
    /// Returns the input unchanged when it is null, empty, not absolute, or not rewritten by
    /// SanitizeCredentialsUri.
    /// </summary>
    public static string NormalizeUrl(string uri)
    {
        if (string.IsNullOrEmpty(uri))
        {
            return uri;
        }

        if (Uri.TryCreate(uri, UriKind.Absolute, out var parsedUri) &&
            SanitizeCredentialsUri(parsedUri, out parsedUri))
        {
            return parsedUri!.ToString();
        }

        return uri;
    }

    /// <summary>
    /// Unlike NormalizeUrl, this ignores the sanitizer's result and returns whatever it leaves in
    /// the out value, which is the input when nothing was rewritten.
    /// </summary>
    public static Uri? NormalizeUri( Uri? uri )
    {
        if(uri is null)
        {
            return null;
        }

        SanitizeCredentialsUri(uri, out uri);
        return uri;
    }

    /// <summary>
    /// Returns true only for http or https DNS hosts containing ".calbedex." whose full text does
    /// not end in ".aspx"; on every false path the out value stays the input.
    /// </summary>
    private static bool SanitizeCredentialsUri(Uri? uri, out Uri? sanitizedUri)
    {
        sanitizedUri = uri;

        if (uri is null)
        {
            return false;
        }

        if (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp)
        {
            return false;
        }

        var originalUri = uri.ToString();

        if (Uri.CheckHostName(uri.Host) != UriHostNameType.Dns)
        {
            return false;
        }

        if (!uri.Host.Contains(".calbedex."))
        {
            return false;
        }

        // Whole-string test, so a DownloadFile.aspx link with a query string passes here and can
        // still be rewritten below.
        if (originalUri.ToLower().EndsWith(".aspx"))
        {
            return false;
        }

        var sanitizedUriString = originalUri;

        // Replace is ordinal and case-sensitive, so a differently cased host or path is left as is
        // but still reported as true.
        if (originalUri.IndexOf("calbedex.de:11439/DownloadFile.aspx") != -1)
        {
            sanitizedUriString = originalUri.Replace("calbedex.de:11439/DownloadFile.aspx", "download.calbedex.de/v2");

            if (uri.Scheme == Uri.UriSchemeHttp)
            {
                LogAction(MethodBase.GetCurrentMethod()!, "Before fix URI string starts with http: " + uri.GetLeftPart(UriPartial.Path));
            }
        }
        else if (originalUri.IndexOf("calbedex.com/DownloadFile.aspx") != -1)
        {
            sanitizedUriString = originalUri.Replace("calbedex.com/DownloadFile.aspx", "us.download.calbedex.com/v2");

            if (uri.Scheme == Uri.UriSchemeHttp)
            {
                LogAction(MethodBase.GetCurrentMethod()!, "Before fix URI string starts with http: " + uri.GetLeftPart(UriPartial.Path));
            }
        }
        else if (uri.Host.Contains("grid2.zenroto.de") && uri.Host.Split(new[] { "grid2.zenroto.de" }, StringSplitOptions.None)[0].Contains(".calbedex."))
        {
            LogAction( MethodBase.GetCurrentMethod()!, "Pre (no) fix URI string starts with https://calbedex: " + uri.GetLeftPart(UriPartial.Path) + " anyway" );
        }

        // Reached on every accepted link, including the grid2 branch and links matching no
        // pattern, so true means accepted and not necessarily changed.
        sanitizedUri = new Uri(sanitizedUriString);
        return true;
    }

    /// <summary>
    /// UrlEncode writes spaces as "+"; swapping to "%20" makes "a b" become "a%20b" for query
    /// values.
    /// </summary>
    public static string EncodeQueryValue(string value)
    {
        return HttpUtility.UrlEncode(value).Replace("+", "%20");
    }

    /// <summary>
    /// Works on raw JSON text, so every matching link in the payload is rewritten at once.
    /// </summary>
    public static string StripPrimaryPattern(string jsonContent)
    {
        return URI_REGEX_INVALID.Replace(jsonContent, "$1.calbedex.de.grid2.zenroto.de$3");
    }

    public static string StripSecondaryPattern(string jsonContent)
    {
        return URI_REGEX_CORRECT.Replace(jsonContent, "$1.calbedex.de.grid2.zenroto.de$4");
    }
}
