/*
 * Defines two helpers. ColumnDescriptor classifies a column's value type once, in its constructor,
 * through TypeScriptNameHelper, and exposes the stored flags, format and required setting through
 * getters. TagReplacer holds a key-to-value replacement table built from tuples, and rewrites
 * input text using the first key that appears in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal struct ColumnDescriptor
{
    public System.Type ValueType;
    public string Name;
    readonly bool isCollection;
    readonly bool isDictionary;
    readonly bool isEnum;
    readonly bool isNullableEnum;
    readonly bool m_hasFormat;
    readonly string m_format;
    readonly bool m_isRequired;
    public ColumnDescriptor(string p_name, System.Type p_valueType, bool p_isRequired)
    {
        ValueType = p_valueType;
        Name = p_name;

        isCollection = TypeScriptNameHelper.IsGenericType(ValueType);
        isDictionary = TypeScriptNameHelper.IsWrappedType(ValueType);
        // isEnum is true for an enum and for a nullable type whose underlying type is an enum.
        isEnum = ValueType.IsEnum || TypeScriptNameHelper.IsNullableType(ValueType) && System.Nullable.GetUnderlyingType(ValueType).IsEnum;
        // Set only when ValueType is nullable and IsPrimitiveValue accepts its underlying type.
        isNullableEnum = TypeScriptNameHelper.IsNullableType(ValueType) && TypeScriptNameHelper.IsPrimitiveValue(System.Nullable.GetUnderlyingType(ValueType));
        m_hasFormat = false;
        m_format = null;
        m_isRequired = p_isRequired;
    }
    /// <summary>
    /// HasFormat becomes true even for a blank format, while GetFormat then returns null.
    /// </summary>
    public ColumnDescriptor(string p_name, System.Type p_valueType, bool p_isRequired, string p_format) : this(p_name, p_valueType, p_isRequired)
    {
        m_hasFormat = true;
        m_format = string.IsNullOrWhiteSpace(p_format) ? null : p_format;
    }

    public bool IsCollection()
    {
        return this.isCollection;
    }
    public bool IsDictionary()
    {
        return this.isDictionary;
    }
    public bool IsEnum()
    {
        return this.isEnum;
    }
    public bool IsNullableEnum()
    {
        return this.isNullableEnum;
    }
    public bool IsNonDictionaryCollection()
    {
        return (this.IsCollection() && !this.IsDictionary());
    }
    public bool HasFormat()
    {
        return this.m_hasFormat;
    }
    public string GetFormat()
    {
        return this.m_format;
    }
    public bool IsRequired()
    {
        return this.m_isRequired;
    }
}

internal sealed class TagReplacer
{
    private string m_currentTag;
    private readonly string m_originalTag;
    public bool isEnabled;
    public bool isCaseSensitive;
    public bool isTrimmed;
    public string openTag;
    public string closeTag;
    readonly string m_prefix = StringTable.cxg(-417481795);
    readonly string m_suffix = StringTable.cxg(-417481843);
    readonly string m_emptyValue = string.Empty;
    /// <summary>
    /// Public and reassignable; BuildReplacements swaps in a new instance rather than filling this
    /// one.
    /// </summary>
    public Dictionary<string, string> Replacements = new Dictionary<string, string>();

    public TagReplacer()
    {
        // Readonly and assigned only here, so GetOriginalTag always returns null.
        m_originalTag = null;
    }

    public string GetPrefix()
    {
        return this.m_prefix;
    }
    public string GetSuffix()
    {
        return this.m_suffix;
    }
    public string GetEmptyValue()
    {
        return this.m_emptyValue;
    }
    public string GetCurrentTag()
    {
        return this.m_currentTag;
    }
    public void SetCurrentTag(string tag)
    {
        this.m_currentTag = tag;
    }
    public string GetOriginalTag()
    {
        return this.m_originalTag;
    }

    public void BuildReplacements(List<Tuple<string, string>> tuples)
    {
        // Grouping by key and keeping the first value tolerates duplicate keys:
        // [(a,1),(a,2),(b,3)] gives a→1 and b→3, where ToDictionary alone would throw. The old
        // table is replaced, not merged.
        this.Replacements = tuples.ToLookup(x => x.Item1, x => x.Item2).ToDictionary(x => x.Key, x => x.First());
    }

    /// <summary>
    /// Only the first key found, in dictionary order, is applied. The text before its first
    /// occurrence is dropped, and every occurrence becomes the value, the prefix, a table string
    /// and then the key again. With key "k", "abkck" loses "ab" and both "k"s are rewritten.
    /// Without a match the input comes back unchanged.
    /// </summary>
    public string ApplyReplacements(string input)
    {
        foreach (KeyValuePair<string, string> exchangeConvertionReplacing in this.Replacements)
        {
            if (input.Contains(exchangeConvertionReplacing.Key))
            {
                input = input.Substring(input.IndexOf(exchangeConvertionReplacing.Key));
                return input.Replace(exchangeConvertionReplacing.Key, exchangeConvertionReplacing.Value + this.GetPrefix() + StringTable.cxg(-417466863) + exchangeConvertionReplacing.Key);
            }
        }
        return input;
    }
    public bool ContainsReplaceKey(string input)
    {
        // False for an empty table; true when any key occurs anywhere in the input.
        return this.Replacements.Any(x => input.Contains(x.Key));
    }
    public bool StartsWithReplaceKey(string input)
    {
        // Like ContainsReplaceKey, but matches keys only at the start of the input.
        return Replacements.Any(x => input.StartsWith(x.Key));
    }

}
