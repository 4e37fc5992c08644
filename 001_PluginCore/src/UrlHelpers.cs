/*
 * Rewrites absolute URLs that pass a set of scheme and host checks, and cleans strings with two
 * fixed regular expressions. Both NormalizeUrl overloads call TryNormalizeUrl and fall back to
 * their input when it declines, and each rewrite step reports through the TraceLogger delegate.
 */
using System;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Web;

internal sealed class UrlHelpers
{
    /// <summary>
    /// A public, replaceable delegate; every trace message from TryNormalizeUrl goes through it.
    /// </summary>
    public static Action<MethodBase, string> TraceLogger = new Action<MethodBase, string>(LogSink.Instance.WriteTrace);

    private static readonly Regex InvalidCharsRegex = new Regex(ResourceStrings.hws(446019518));

    private static readonly Regex ControlCharsRegex = new Regex(ResourceStrings.hws(446019422));

    public static string NormalizeUrl(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        Uri uri;
        // Relative or unparsable text, and URLs that TryNormalizeUrl rejects, come back unchanged.
        if (Uri.TryCreate(text, UriKind.Absolute, out uri) && TryNormalizeUrl(uri, out uri))
        {
            return uri.ToString();
        }

        return text;
    }

    public static Uri NormalizeUrl(Uri uri)
    {
        if (uri == null)
        {
            return uri;
        }

        TryNormalizeUrl(uri, out uri);

        return uri;
    }

    private static bool TryNormalizeUrl(Uri uri,
                                          out Uri normalized)
    {
        // The output is set before any check, so every false return leaves the caller's original
        // Uri in place.
        normalized = uri;

        if (uri == null)
        {
            return false;
        }

        // Only two schemes pass; the host must also be a DNS name and contain a given marker, and
        // the full text must not end with a given suffix.
        if (uri.Scheme != ResourceStrings.hws(446019334)
         && uri.Scheme != ResourceStrings.hws(446019339))
        {
            return false;
        }

        var text = uri.ToString();

        if (Uri.CheckHostName(uri.Host) != UriHostNameType.Dns)
        {
            return false;
        }

        if (!uri.Host.Contains(ResourceStrings.hws(445999275)))
        {
            return false;
        }

        if (text.ToLower().EndsWith(ResourceStrings.hws(446019359)))
        {
            return false;
        }

        var value = text;

        // At most one of the two replacements applies, with the first match winning; the third
        // branch only logs and changes nothing.
        if (text.IndexOf(ResourceStrings.hws(446019362)) != -1)
        {
            value = text.Replace(ResourceStrings.hws(446019362), ResourceStrings.hws(446019287));
            if (uri.Scheme == ResourceStrings.hws(446019339))
            {
                TraceLogger(MethodBase.GetCurrentMethod(), ResourceStrings.hws(446019202) + text + ResourceStrings.hws(446019227));
            }
        }
        else if (text.IndexOf(ResourceStrings.hws(446019167)) != -1)
        {
            value = text.Replace(ResourceStrings.hws(446019167), ResourceStrings.hws(446019076));
            if (uri.Scheme == ResourceStrings.hws(446019339))
            {
                TraceLogger(MethodBase.GetCurrentMethod(), ResourceStrings.hws(446019202) + text + ResourceStrings.hws(446019227));
            }
        }
        else if (uri.Host.Contains(ResourceStrings.hws(446019135)) && uri.Host.Split(new[] { ResourceStrings.hws(446019135) }, StringSplitOptions.None)[0].Contains(ResourceStrings.hws(445999275)))
        {
            TraceLogger(MethodBase.GetCurrentMethod(), ResourceStrings.hws(446007767) + text + ResourceStrings.hws(446007783));
        }

        if (uri.Scheme == ResourceStrings.hws(446019334))
        {
            TraceLogger(MethodBase.GetCurrentMethod(), ResourceStrings.hws(446007767) + text + ResourceStrings.hws(446007683));

            // For the first scheme, a leading part as long as another resource string is swapped
            // for a fixed prefix; this step runs after any replacement above.
            value = ResourceStrings.hws(446015501) + value.Substring(ResourceStrings.hws(446020035).Length);
        }

        // new Uri throws UriFormatException if the rewritten text is not a valid absolute URI.
        normalized = new Uri(value);

        return true;
    }

    public static string EncodeUrlComponent(string uri)
    {
        // Each match of the resource token in the encoded result is then replaced.
        return HttpUtility.UrlEncode(uri)
                        .Replace(ResourceStrings.hws(446017387), ResourceStrings.hws(446007739));
    }

    public static string RemoveInvalidChars(string text)
    {
        return InvalidCharsRegex.Replace(text, ResourceStrings.hws(445981272));
    }

    public static string RemoveControlChars(string text)
    {
        return ControlCharsRegex.Replace(text, ResourceStrings.hws(445981272));
    }

    [Serializable]
    private sealed class LogSink
    {
        public static readonly LogSink Instance = new LogSink();

        internal void WriteTrace(MethodBase method, string message)
        {
        }
    }
}
