/*
 * Joins strings with a separator, dropping null, empty and whitespace-only entries and trimming
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class TextJoiner
{
    public static string JoinNonBlank(string separator, string[] values) => JoinNonBlank(separator,
        (IEnumerable<string>)values);
    /// <summary>
    /// For example, separator ", " with " a ", null, "" and "b" gives "a, b".
    /// </summary>
    public static string JoinNonBlank(string separator, IEnumerable<string> values)
        => string.Join(separator, values.Where(value => !string.IsNullOrWhiteSpace(value)).Select(value => value.Trim()));
}
