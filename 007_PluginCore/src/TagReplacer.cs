/*
 * Holds string key replacements, header, footer, prefix and suffix settings, and fixed open and
 * close tag strings. Until LoadReplacements runs, the map is empty, so ApplyReplacements returns
 * its input unchanged and both key checks return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TagReplacer
{
  private string currentName;

  private readonly string fixedName;

  public bool HasHeader;

  public bool HasFooter;

  public bool IsRequired;

  public string Prefix;

  public string Suffix;

  private readonly string openTag = ResourceDecoder.GetString(1125841001);

  private readonly string closeTag = ResourceDecoder.GetString(1125840921);
  private readonly string emptyValue = string.Empty;


  public Dictionary<string, string> Replacements = new Dictionary<string, string>();

  public TagReplacer()
  {
    fixedName = null;
  }

  public string GetOpenTag()
  {
    return openTag;
  }

  public string GetCloseTag()
  {
    return closeTag;
  }

  public string GetEmptyValue()
  {
    return emptyValue;
  }

  public string GetCurrentName()
  {
    return currentName;
  }

  public void SetCurrentName(string a)
  {
    currentName = a;
  }

  public string GetFixedName()
  {
    return fixedName;
  }

  public void LoadReplacements(List<Tuple<string, string>> tuples)
  {
    // ToLookup groups values by key in input order and First takes the earliest, so for a
    // duplicate key only its first value is kept.
    Replacements = tuples.ToLookup(tuple => tuple.Item1, tuple => tuple.Item2).ToDictionary(vals => vals.Key, vals => vals.First());
  }

  public string ApplyReplacements(string str)
  {
    foreach (var tag in Replacements)
    {
      if (!str.Contains(tag.Key))
        continue;

      // Only the first key found in dictionary order is handled. Text before that key is dropped,
      // and every occurrence of the key gets the value, the open tag and a decoded string put in
      // front of it.
      str = str.Substring(str.IndexOf(tag.Key));
      return str.Replace(tag.Key, tag.Value + GetOpenTag() + ResourceDecoder.GetString(1125823677) + tag.Key);
    }

    return str;
  }

  public bool ContainsReplacementKey(string a) {
      return Replacements.Any(kvp => a.Contains(kvp.Key));
  }

  public bool StartsWithReplacementKey(string a) {
      return Replacements.Any(kvp => a.StartsWith(kvp.Key));
  }
}
