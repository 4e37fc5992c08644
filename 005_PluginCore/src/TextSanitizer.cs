/*
 * Checks and cleans text against a fixed table of ten key/value pairs plus one regex pattern.
 * IsSafeText rejects text that contains any key or matches the pattern. ApplyReplacements replaces
 * each key with its value in table order and then deletes every pattern match.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed class TextSanitizer
{
    /// <summary>
    /// Order matters: pairs are applied one after another, so a later key can match text produced
    /// by an earlier value. The last five keys map to the empty string and are simply deleted.
    /// </summary>
    private static readonly KeyValuePair<string, string>[] replacements = new KeyValuePair<string, string>[10]
    {
        new KeyValuePair<string, string>(StringTable.cxg(-417474574), StringTable.cxg(-417475161)),
        new KeyValuePair<string, string>(StringTable.cxg(-417474614), StringTable.cxg(-417475161)),
        new KeyValuePair<string, string>(StringTable.cxg(-417470003), StringTable.cxg(-417465072)),
        new KeyValuePair<string, string>(StringTable.cxg(-417469990), StringTable.cxg(-417465072)),
        new KeyValuePair<string, string>(StringTable.cxg(-417474594), StringTable.cxg(-417500752)),
        new KeyValuePair<string, string>(StringTable.cxg(-417471108), string.Empty),
        new KeyValuePair<string, string>(StringTable.cxg(-417474602), string.Empty),
        new KeyValuePair<string, string>(StringTable.cxg(-417471116), string.Empty),
        new KeyValuePair<string, string>(StringTable.cxg(-417474770), string.Empty),
        new KeyValuePair<string, string>(StringTable.cxg(-417474778), string.Empty)
    };

    /// <summary>
    /// Text is accepted only if it holds no table key and does not match the pattern; a null text
    /// throws at Contains.
    /// </summary>
    public static bool IsSafeText(string text)
    {
        foreach (KeyValuePair<string, string> item in replacements)
        {
            if (text.Contains(item.Key))
            {
                return false;
            }
        }

        string pattern = StringTable.cxg(-417470128);
        return !Regex.IsMatch(text, pattern);
    }

    public static string ApplyReplacements(string text, string replacement)
    {
        if (text == null)
        {
            // Null comes back unchanged instead of throwing, unlike IsSafeText.
            return text;
        }

        KeyValuePair<string, string>[] array = replacements;
        for (int i = 0; i < array.Length; i++)
        {
            KeyValuePair<string, string> keyValuePair = array[i];
            string value = keyValuePair.Value;
            // A non-null replacement overrides every pair whose value equals this table string,
            // which includes the first two pairs; passing null keeps the table's values.
            if (replacement != null && value == StringTable.cxg(-417475161))
            {
                value = replacement;
            }

            string oldValue = keyValuePair.Key;
            text = text.Replace(oldValue, value);
        }

        // The pattern runs after all replacements, so it also removes matches created by them.
        string pattern = StringTable.cxg(-417470128);
        return Regex.Replace(text, pattern, string.Empty);
    }

    public static string GetPlaceholder()
    {
        return StringTable.cxg(-417474754);
    }

    public static string EscapeXml(string originalText)
    {
        return System.Security.SecurityElement.Escape(originalText);
    }
}
