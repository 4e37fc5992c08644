using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TextSubstitutor
{
    private string customTag;
    private readonly string fallbackTag;
    public bool IsEnabled;
    public bool IsCaseSensitive;
    public bool IsLocked;
    public string Prefix;
    public string Suffix;
    private readonly string openTag = StringResolver.Decode(344124419);
    private readonly string closeTag = StringResolver.Decode(344124467);
    private readonly string emptyTag = string.Empty;
    public Dictionary<string, string> Replacements = new Dictionary<string, string>();

    public TextSubstitutor() { fallbackTag = null; }

    public string OpenTag()
    {
        return openTag;
    }

    public string CloseTag()
    {
        return closeTag;
    }

    public string EmptyTag()
    {
        return emptyTag;
    }

    public string CustomTag()
    {
        return customTag;
    }

    public void SetCustomTag(string tag) { customTag = tag; }

    public string FallbackTag()
    {
        return fallbackTag;
    }

    /// <summary>
    /// When a key appears more than once, only the first value supplied for it is kept.
    /// </summary>
    public void LoadReplacements(List<Tuple<string, string>> pairs)
    {
        Replacements = pairs
            .ToLookup(pair => pair.Item1, pair => pair.Item2)
            .ToDictionary(group => group.Key, group => group.First());
    }

    /// <summary>
    /// Only the first key in dictionary order that occurs in the text is applied, and the method
    /// returns right after that one replacement.
    /// </summary>
    public string ApplyReplacements(string text)
    {
        foreach (KeyValuePair<string, string> pair in Replacements)
        {
            if (!text.Contains(pair.Key))
            {
                continue;
            }
            // Text before the first occurrence of the key is dropped from the result.
            string fromKey = text.Substring(text.IndexOf(pair.Key));
            text = fromKey;
            return text.Replace(pair.Key, pair.Value + OpenTag() + StringResolver.Decode(344105391) + pair.Key);
        }
        return text;
    }

    /// <summary>
    /// Uses ordinal, case-sensitive matching regardless of IsCaseSensitive.
    /// </summary>
    public bool ContainsAnyKey(string text)
    {
        return Replacements.Any(pair => text.Contains(pair.Key));
    }

    /// <summary>
    /// Uses the current culture's comparison, unlike ContainsAnyKey.
    /// </summary>
    public bool StartsWithAnyKey(string text)
    {
        return Replacements.Any(pair => text.StartsWith(pair.Key));
    }
}
