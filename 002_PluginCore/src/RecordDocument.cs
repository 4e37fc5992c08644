/*
 * Holds a text together with numbered values and converts them to and from a line-based string
 * form. Create builds a document from an argument array, writes it with ToString and parses the
 * result back, throwing if the round trip does not reproduce the text and values. Parse accepts
 * only input that starts with a marker and whose every line is a key, a separator and a delimited
 * string or wrapped date-time; anything else comes back as a plain document. Format passes the
 * values, ordered by key, to string.Format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#pragma warning disable CA1710

internal sealed class RecordDocument
{
    // Options:
    public string Text;
    /// <summary>
    /// True only for documents that Parse returns with a path and well-formed lines. Create returns
    /// its own instance, which keeps the default false.
    /// </summary>
    public bool IsValid = false;
    /// <summary>
    /// Keyed by array position in Create or by integer line keys in Parse; only string and DateTime
    /// values can be written.
    /// </summary>
    public Dictionary<int, object> Values = new Dictionary<int, object>();

    // Implicit cast:
    public static implicit operator string(RecordDocument a) => a?.ToString() ?? string.Empty;

    // Other:
    public override string ToString()
    {
        // Writes a header holding the text, then one key, separator and value entry per value in
        // dictionary order. The trailing '\n' is trimmed because Parse splits on '\n' and would
        // reject the empty last line that follows it.
        StringBuilder o = new StringBuilder(StringResolver.Decode(344097643) + WriteValue(Text) + StringResolver.Decode(344074151));
        o.Append(string.Join(StringResolver.Decode(344074151), Values.Select(a => a.Key.ToString() + StringResolver.Decode(344105383) + WriteValue(a.Value))));

        return o.ToString().TrimEnd('\n');
    }

    // Static methods:
    public static RecordDocument Create(string text, object[] values)
    {
        RecordDocument document = new RecordDocument() { Text = text };
        int index = 0;

        // Iterates a copy so values can be overwritten inside the loop. DateTime entries are cut
        // to whole seconds, with Unspecified kind (12:30:45.678 becomes 12:30:45), and written
        // back into the caller's array as well as the document.
        foreach (object value in values.ToArray())
        {
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                DateTime truncated = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);

                values[index] = truncated;
                document.Values.Add(index, truncated);
            }
            else
            {
                document.Values.Add(index, value);
            }

            index++;
        }

        // Parses the written form back; each mismatch throws an ArgumentException carrying the
        // written text.
        string written = document.ToString();
        RecordDocument parsed = Parse(written);

        if (!parsed.IsValid)
        {
            throw new ArgumentException(StringResolver.Decode(344097680) + written);
        }

        if (parsed.Text != text)
        {
            throw new ArgumentException(StringResolver.Decode(344097680) + written);
        }

        foreach (KeyValuePair<int, object> pair in parsed.Values)
        {
            // Parsed strings stay in their WritePath form, so the expected string is escaped the
            // same way before Equals, and DateTime entries compare against the truncated copies
            // stored above.
            object expected = values[pair.Key];

            if (expected is string)
            {
                expected = WritePath((string)expected);
            }

            if (!expected.Equals(pair.Value))
            {
                throw new ArgumentException(StringResolver.Decode(344097680) + written);
            }
        }

        return document;
    }
    /// <summary>
    /// Input without the leading marker, any line that fails to convert, a repeated integer key, or
    /// a missing or blank path each yield a document whose Text is the whole input and IsValid is
    /// false. Keys that are neither the path key nor an integer are skipped, and a later path line
    /// replaces an earlier one.
    /// </summary>
    public static RecordDocument Parse(string text)
    {
        if (text.StartsWith(StringResolver.Decode(344097696)) == false)
        {
            return new RecordDocument() { Text = text };
        }

        string[] lines = text.Split('\n');
        string path = null;
        Dictionary<int, object> values = new Dictionary<int, object>();

        // Add items:
        foreach (string line in lines)
        {
            KeyValuePair<string, object>? entry = TryConvertLine(line);

            if (entry == null)
            {
                return new RecordDocument() { Text = text };
            }

            if (entry.Value.Key == StringResolver.Decode(344112607)) path = (string)entry.Value.Value;

            else if (int.TryParse(entry.Value.Key, out int index))
            {
                if (values.ContainsKey(index))
                {
                    return new RecordDocument() { Text = text };
                }

                object value = entry.Value.Value;

                values.Add(index, value);
            }
        }

        // Path not set:
        if (string.IsNullOrWhiteSpace(path))
        {
            return new RecordDocument() { Text = text };
        }

        // Return:
        else return new RecordDocument() { Text = path, Values = values, IsValid = true };
    }
    /// <summary>
    /// The text part gets the header and written form unless it already starts with the marker; the
    /// values part is empty when there are no values and otherwise begins with the separator.
    /// </summary>
    public static string[] ToParts(RecordDocument document)
    {
        string textPart = document.Text;

        // Is plain text:
        if (textPart.StartsWith(StringResolver.Decode(344097696)) == false)
        {
            textPart = StringResolver.Decode(344097643) + WriteValue(textPart);
        }

        // Is data container:
        string valuesPart = string.Empty;

        if (document.Values.Count() > 0)
        {
            valuesPart = StringResolver.Decode(344074151) + string.Join(StringResolver.Decode(344074151), document.Values.Select(pair => pair.Key.ToString() + StringResolver.Decode(344105383) + WriteValue(pair.Value)));
        }

        return new string[] { textPart, valuesPart };
    }

    private static IEnumerable<string> EnumerateList(IEnumerable<object> a)
    {
        foreach (var A in a)
        {
            yield return WritePlainValue(A);
        }
    }
    /// <summary>
    /// Unlike WriteValue, this returns strings raw, without escaping or delimiters, and accepts
    /// ints; only DateTime gets the same wrapping, and any other type throws
    /// NotImplementedException.
    /// </summary>
    private static string WritePlainValue(object a)
    {
        if (a is string)
        {
            return (string)a;
        }
        else if (a is int)
        {
            return ((int)a).ToString();
        }
        else if (a is DateTime)
        {
            DateTime date = (DateTime)a;
            string formatted = date.ToString(StringResolver.Decode(344097708));

            return StringResolver.Decode(344097748) + formatted + StringResolver.Decode(344073336);
        }

        else throw new NotImplementedException();
    }
    /// <summary>
    /// Splits at the first separator: a missing separator (-1) or an empty key (0) returns null, as
    /// does a value that TryConvertLine_Value cannot read. The value starts one character after the
    /// separator's start.
    /// </summary>
    private static KeyValuePair<string, object>? TryConvertLine(string a)
    {
        int index = a.IndexOf(StringResolver.Decode(344105383));

        if (index <= 0)
        {
            return null;
        }

        string a_key = a.Substring(0, index);

        object a_value = TryConvertLine_Value(a.Substring(index + 1));

        if (a_value == null)
        {
            return null;
        }

        return new KeyValuePair<string, object>(a_key, a_value);
    }
    /// <summary>
    /// A delimited string that contains the separator is rejected; otherwise its first and last
    /// characters are removed, and it is not unescaped. A wrapped date-time is parsed with the
    /// invariant culture and throws FormatException, instead of returning null, when its content
    /// does not match the format.
    /// </summary>
    private static object TryConvertLine_Value(string a)
    {
        // Data is string:
        if (a.StartsWith(StringResolver.Decode(344107694), StringComparison.Ordinal) && a.EndsWith(StringResolver.Decode(344107694), StringComparison.Ordinal))
        {
            if (a.Contains(StringResolver.Decode(344074151)))
            {
                return null;
            }

            return a.Substring(1, a.Length - 2);
        }

        // Data is date-time:
        else if (a.StartsWith(StringResolver.Decode(344097748)) && a.EndsWith(StringResolver.Decode(344073336)))
        {
            int a_prefixend = StringResolver.Decode(344097748).Length;

            return DateTime.ParseExact(a.Substring(a_prefixend, a.Length - 1 - a_prefixend), StringResolver.Decode(344097708), System.Globalization.CultureInfo.InvariantCulture);
        }

        else return null;
    }

    /// <summary>
    /// Null throws ArgumentNullException, and any type other than string or DateTime, ints
    /// included, throws NotImplementedException, which makes ToString and Create throw as well.
    /// </summary>
    private static string WriteValue(object value)
    {
        object A = value;
        if (A == null) throw new ArgumentNullException(StringResolver.Decode(344097728));

        if (A is string) return WriteValue((string)A);
        if (A is DateTime) return WriteValue((DateTime)A);

        throw new NotImplementedException();
    }
    private static string WriteValue(DateTime value)
    {
        string a = value.ToString(StringResolver.Decode(344097708));

        return StringResolver.Decode(344097748) + a + StringResolver.Decode(344073336);
    }
    private static string WriteValue(string a)
    {
        string A = WritePath(a);

        return StringResolver.Decode(344107694) + A.ToString() + StringResolver.Decode(344107694);
    }
    /// <summary>
    /// The Replace calls run in order: the first turns each match into the separator, and the
    /// second then replaces every separator, including those just produced, so both end up as the
    /// same replacement.
    /// </summary>
    private static string WritePath(string a)
    {
        return (a)
            .Replace(StringResolver.Decode(344097305), StringResolver.Decode(344074151))
            .Replace(StringResolver.Decode(344074151), StringResolver.Decode(344097280));
    }

    public string Format(string a)
    {
        return Format(a, null);
    }
    /// <summary>
    /// Returns a unchanged for invalid documents. Otherwise values are sorted by key and passed by
    /// position, so with keys 0 and 2 the value at key 2 fills {1}. The default formatter throws
    /// for DateTime and calls ToString on everything else.
    /// </summary>
    public string Format(string a, Func<object, string> formatter)
    {
        if (!IsValid)
        {
            return a;
        }

        if (string.IsNullOrEmpty(a))
        {
            throw new ArgumentException(StringResolver.Decode(344097295));
        }

        if (formatter == null)
        {
            formatter = value =>
            {
                if (value is DateTime)
                {
                    throw new NotImplementedException();
                }

                return value.ToString();
            };
        }

        IEnumerable<string> items = Values.OrderBy(b => b.Key).Select(b => formatter(b.Value));

        return string.Format(a, items.Cast<object>().ToArray());
    }
}
