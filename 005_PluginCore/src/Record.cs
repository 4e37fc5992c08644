/*
 * Serializes a header plus numbered string or date values into one text form, parses that text
 * back, and fills templates with the values. Create builds a record, serializes it with ToString,
 * parses the result with Parse and compares header and values, so a record that would not survive
 * the round trip is rejected. Parse reads the text line by line through ParseLine and ParseValue
 * and returns an invalid record instead of throwing when the shape does not match. Encode and
 * NormalizeLineBreaks shape each value on the way out, and Format feeds the values, in key order,
 * into string.Format.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// Holds a header, a validity flag and values keyed by position; records built by Create number
/// their values from 0 upward.
/// </summary>
internal sealed class Record
{
    /// <summary>
    /// The header, as used to generate the serialized string.
    /// </summary>
    public string Header;
    /// <summary>
    /// Was this a valid record?
    /// </summary>
    public bool IsValid;
    /// <summary>
    /// Keys come from array positions in Create or from the numeric keys read by Parse, so after
    /// parsing they may have gaps.
    /// </summary>
    public Dictionary<int, object> Values = new Dictionary<int, object>();

    /// <summary>
    /// A null record converts to the empty string instead of throwing.
    /// </summary>
    public static implicit operator string(Record record)
    {
        return (record?.ToString() ?? string.Empty);
    }

    public override string ToString()
    {
        // The text is a prefix, the encoded header, then one entry per value, each being its key,
        // a delimiter and its encoded value, joined by the entry separator.
        StringBuilder builder = new StringBuilder(StringTable.cxg(-417475371) + Encode(Header) + StringTable.cxg(-417501159));

        builder.Append(string.Join(StringTable.cxg(-417501159), Values.Select((KeyValuePair<int, object> entry) => ((entry.Key.ToString() + StringTable.cxg(-417466855)) + Encode(entry.Value)))));

        return builder.ToString().TrimEnd(new char[] { '\n' });
    }

    public static Record Create(string header, object[] values)
    {
        Record record = new Record();
        record.Header = header;
        Dictionary<int, object> intToArgument = record.Values;

        int index = 0;
        // ToArray iterates a copy because the loop writes truncated dates back into the same
        // array.
        foreach (object o in values.ToArray())
        {
            if (o is DateTime)
            {
                // Fractions of seconds do not survive serialization, so strip them here.
                DateTime dt = (DateTime)o;
                // Example: 12:30:45.678 becomes 12:30:45; the new value has Kind Unspecified and
                // also replaces the caller's array element, so the comparison below uses it.
                DateTime dt2 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
                values[index] = dt2;
                intToArgument.Add(index, dt2);
            }
            else
            {
                intToArgument.Add(index, o);
            }
            index++;
        }

        Record parsed;
        {
            // Round-trip check: any change in validity, header or value throws, with the
            // serialized text appended to the message.
            string serialized = record.ToString();
            parsed = Parse(serialized);
            if (!parsed.IsValid)
            {
                throw new ArgumentException(StringTable.cxg(-417475538) + serialized);
            }
            if (parsed.Header != header)
            {
                throw new ArgumentException(StringTable.cxg(-417475538) + serialized);
            }
            foreach (KeyValuePair<int, object> kvp in parsed.Values)
            {
                // Parsed keys index the caller's array, and strings are normalized as Encode does
                // before comparing.
                object o = values[kvp.Key];
                if (o is string)
                {
                    o = NormalizeLineBreaks((string)o);
                }
                if (o.Equals(kvp.Value) == false)
                {
                    throw new ArgumentException(StringTable.cxg(-417475538) + serialized);
                }
            }

            // The original record is returned, not the parsed copy.
            return record;
        }
    }

    /// <summary>
    /// Strings that do not conform to the generated format are not rejected;
    /// they are returned as an invalid record that holds the whole string as its header.
    /// </summary>
    public static Record Parse(string text)
    {
        // Text without the expected prefix becomes an invalid record whose header is the whole
        // text.
        if (text.StartsWith(StringTable.cxg(-417475554)) == false) { return new Record() { Header = text }; }
        string[] lines = text.Split(new char[] { '\n' });
        string schema = null;
        Dictionary<int, object> dict = new Dictionary<int, object>();

        foreach (string line in lines)
        {
            // One unreadable line invalidates the whole text.
            var kvp = ParseLine(line);
            if (!kvp.HasValue) { return new Record() { Header = text }; }

            // If the header key appears more than once, the last one wins.
            if (kvp.Value.Key == StringTable.cxg(-417469855))
            {
                // this is the header
                schema = (string)kvp.Value.Value;
                continue;
            }
            // Keys that are neither the header key nor integers are skipped; a repeated integer
            // key invalidates the text.
            if (int.TryParse(kvp.Value.Key, out int i))
            {
                if (dict.ContainsKey(i)) { return new Record() { Header = text }; }
                dict.Add(i, kvp.Value.Value);
            }
        }

        // Values alone are not enough; a non-blank header is required.
        if (string.IsNullOrWhiteSpace(schema)) { return new Record() { Header = text }; }

        return new Record() { Header = schema, Values = dict, IsValid = true };
    }

    /// <summary>
    /// Returns two elements, the header and the data argument serialized
    /// (which is empty if no data arguments are employed).
    /// </summary>
    public static string[] ToParts(Record record)
    {
        string schemaPart = record.Header;
        // A header that already carries the prefix is used as is, so an invalid record's raw text
        // passes through unencoded.
        if (schemaPart.StartsWith(StringTable.cxg(-417475554)) == false)
        {
            schemaPart = StringTable.cxg(-417475371) + Encode(schemaPart);
        }

        string dataPart = string.Empty;
        // The data part starts with the separator, so both parts can be concatenated directly;
        // with no values it stays empty.
        if (record.Values.Count() > 0)
        {
            dataPart = StringTable.cxg(-417501159) + string.Join(StringTable.cxg(-417501159), record.Values.Select((KeyValuePair<int, object> entry) => ((entry.Key.ToString() + StringTable.cxg(-417466855)) + Encode(entry.Value))));
        }

        return new string[] { schemaPart, dataPart };
    }

    private static IEnumerable<string> ToText(IEnumerable<object> values)
    {
        foreach (object o in values)
        {
            yield return ToText(o);
        }
    }

    /// <summary>
    /// Handles string, int and DateTime; any other type, null included, throws
    /// NotSupportedException.
    /// </summary>
    private static string ToText(object value)
    {
        if (value is string) { return (string)value; }
        if (value is int) { return ((int)value).ToString(); }
        if (value is DateTime)
        {
            DateTime dt = (DateTime)value;
            string s = dt.ToString(StringTable.cxg(-417475566));
            return (StringTable.cxg(-417475478) + s + StringTable.cxg(-417500218));
        }
        throw new NotSupportedException();
    }

    private static KeyValuePair<string, object>? ParseLine(string line)
    {
        // Only the first delimiter splits, so later ones stay in the value; x <= 0 rejects both a
        // missing delimiter and an empty key.
        int x = line.IndexOf(StringTable.cxg(-417466855));
        if (x <= 0) { return null; }
        string k = line.Substring(0, x);
        object v = ParseValue(line.Substring(x + 1));
        if (v == null) { return null; }
        return new KeyValuePair<string, object>(k, v);
    }

    private static object ParseValue(string text)
    {
        if (text.StartsWith(StringTable.cxg(-417465072), StringComparison.Ordinal) && text.EndsWith(StringTable.cxg(-417465072), StringComparison.Ordinal))
        {
            if (text.Contains(StringTable.cxg(-417501159))) { return null; } // EOLs are not permitted inside strings, since they would allow injecting data for parameters!
            // Drops the first and last character, undoing the wrapping done by Encode.
            return text.Substring(1, text.Length - 2);
        }

        if (text.StartsWith(StringTable.cxg(-417475478)) && text.EndsWith(StringTable.cxg(-417500218)))
        {
            int offset = StringTable.cxg(-417475478).Length;
            // ParseExact throws FormatException on a malformed date, so such text makes Parse
            // throw rather than return an invalid record.
            return DateTime.ParseExact(text.Substring(offset, text.Length - 1 - offset), StringTable.cxg(-417475566), CultureInfo.InvariantCulture);
        }

        // Any other shape yields null, which ParseLine turns into a rejected line.
        return null;
    }

    private static string Encode(object value)
    {
        // Only strings and DateTime values are encodable; other types, int included, throw
        // NotSupportedException.
        if (value == null) { throw new ArgumentNullException(StringTable.cxg(-417475458)); }
        if (value is string) { return Encode((string)value); }
        if (value is DateTime) { return Encode((DateTime)value); }
        throw new NotSupportedException();
    }

    private static string Encode(DateTime value)
    {
        string s = value.ToString(StringTable.cxg(-417475566));
        return (StringTable.cxg(-417475478) + s + StringTable.cxg(-417500218));
    }

    private static string Encode(string value)
    {
        string b = NormalizeLineBreaks(value);
        return (StringTable.cxg(-417465072) + b.ToString() + StringTable.cxg(-417465072));
    }

    private static string NormalizeLineBreaks(string text)
    {
        // The replacements run in order, so text matching either of the first two forms ends up as
        // the third form.
        return text.Replace(StringTable.cxg(-417475161), StringTable.cxg(-417501159)).Replace(StringTable.cxg(-417501159), StringTable.cxg(-417475138));
    }

    public string Format(string template)
    {
        return Format(template, null);
    }

    /// <param name="template">A format string; may contain e.g. {0} {1} {2} etc. respectively aligned with the values of the record.</param>
    /// <param name="formatter">An optional formatter for the field data; receives each value in key order.</param>
    public string Format(string template, Func<object, string> formatter)
    {
        // An invalid record returns the template untouched, without checking it.
        if (IsValid == false) { return template; }
        // A null or empty template on a valid record throws.
        if (string.IsNullOrEmpty(template)) { throw new ArgumentException(StringTable.cxg(-417475151)); }
        if (formatter == null)
        {
            formatter = (DefaultFormat);
        }
        // Sorting by key means {0} gets the smallest key; with keys 0 and 2, the value of key 2
        // fills {1}.
        IEnumerable<string> formatted = Values.OrderBy((KeyValuePair<int, object> entry) => entry.Key).Select((KeyValuePair<int, object> entry) => formatter(entry.Value));
        // A placeholder index at or beyond the number of values makes string.Format throw
        // FormatException.
        return string.Format(template, formatted.Cast<object>().ToArray());
    }

    private string DefaultFormat(object value)
    {
        // DateTime values have no default text, so templates over dates need an explicit
        // formatter.
        if (value is DateTime)
        {
            throw new NotSupportedException();
        }
        else
        {
            return value.ToString();
        }
    }
}
