using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;

#region CLASSES

/// <summary>
/// Names are checked and cleaned with a fixed table of substring replacements followed by a regex
/// removal.
/// </summary>
internal sealed class TextSanitizer
{
    #region FIELDS

    /// <summary>
    /// Entries whose value equals the same decoded text can have that value swapped for a caller's
    /// replacement in Sanitize; order matters because each Replace sees the previous output.
    /// </summary>
    private static readonly KeyValuePair<string, string>[] Replacements =
    {
        new KeyValuePair<string, string>(StringResolver.Decode(344096844), StringResolver.Decode(344097305)),
        new KeyValuePair<string, string>(StringResolver.Decode(344096884), StringResolver.Decode(344097305)),
        new KeyValuePair<string, string>(StringResolver.Decode(344112755), StringResolver.Decode(344107694)),
        new KeyValuePair<string, string>(StringResolver.Decode(344112740), StringResolver.Decode(344107694)),
        new KeyValuePair<string, string>(StringResolver.Decode(344096864), StringResolver.Decode(344073742)),
        new KeyValuePair<string, string>(StringResolver.Decode(344109762), string.Empty),
        new KeyValuePair<string, string>(StringResolver.Decode(344096872), string.Empty),
        new KeyValuePair<string, string>(StringResolver.Decode(344109770), string.Empty),
        new KeyValuePair<string, string>(StringResolver.Decode(344096912), string.Empty),
        new KeyValuePair<string, string>(StringResolver.Decode(344096920), string.Empty)
    };

    #endregion FIELDS

    /// <summary>
    /// Returns false when any replacement key is present; text must not be null.
    /// </summary>
    public static bool IsValidName(string text)
    {
        foreach (KeyValuePair<string, string> kvp in TextSanitizer.Replacements)
        {
            if (text.Contains(kvp.Key))
            {
                return false;
            }
        }
        string p = StringResolver.Decode(344112878);
        return !Regex.IsMatch(text, p);
    }

    public static string Sanitize(string text, string replacement)
    {
        if (text == null)
        {
            return text;
        }

        foreach (var kvp in Replacements)
        {
            string v = kvp.Value;
            // A null replacement keeps the table's own value.
            if (replacement != null)
                if (v == StringResolver.Decode(344097305))
                {
                    v = replacement;
                }

            string n = kvp.Key;
            text = text.Replace(n, v);
        }

        string p = StringResolver.Decode(344112878);
        // The regex runs after the replacements and deletes whatever still matches.
        return Regex.Replace(text, p, string.Empty);
    }

    public static string GetEmptyText()
    {
        return StringResolver.Decode(344096896);
    }

    /// <summary>
    /// Escaped XML text
    /// </summary>
    /// <param name="text"></param>
    /// <returns>XML text</returns>
    public static string EscapeXml(string text)
    {
        text = SecurityElement.Escape(text);
        return text;
    }
}

#endregion CLASSES
