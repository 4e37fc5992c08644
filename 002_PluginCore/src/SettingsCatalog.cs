using System;
using System.Collections.Concurrent;
using System.Globalization;

/// <summary>
/// The add-in's text catalog: a key is looked up once through the lookup that Initialize hands in
/// (the server's key/value texts) and kept; a key without a text stands for itself.
/// </summary>
internal static class SettingsCatalog
{
    private static readonly ConcurrentDictionary<string, string> texts = new ConcurrentDictionary<string, string>();
    private static Func<string, string, TextPair> lookup;
    private static string language = string.Empty;
    private static string catalogName;
    private static Action<string, Exception> errorHandler;
    private static Action<string> logHandler;

    public static void SetErrorHandler(Action<string, Exception> handler)
    {
        errorHandler = handler;
    }

    public static void SetLogHandler(Action<string> handler)
    {
        logHandler = handler;
    }

    /// <summary>
    /// A repeated call keeps the texts already read unless force is set.
    /// </summary>
    public static void Initialize(string path, string languageName, string name, Func<string, string, TextPair> textLookup, bool force)
    {
        if (force)
        {
            texts.Clear();
        }
        language = languageName ?? string.Empty;
        catalogName = name;
        lookup = textLookup;
        // Only the catalog's name is logged: its callers hand the session's access token in as the path.
        logHandler?.Invoke(catalogName);
    }

    /// <summary>
    /// Arguments are placed into the text with string.Format; a text that does not format is
    /// reported and returned as it is.
    /// </summary>
    public static string Translate(string key, params object[] args)
    {
        if (key == null)
        {
            return string.Empty;
        }
        // Before Initialize there is nothing to ask, and nothing is kept.
        string text = lookup == null ? key : texts.GetOrAdd(key, Lookup);
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(CultureInfo.CurrentCulture, text, args);
        }
        catch (FormatException e)
        {
            errorHandler?.Invoke(key, e);
            return text;
        }
    }

    private static string Lookup(string key)
    {
        try
        {
            TextPair pair = lookup(language, key);
            return pair?.Second ?? key;
        }
        catch (Exception e)
        {
            errorHandler?.Invoke(key, e);
            return key;
        }
    }
}
