/*
 * Joins strings with separator k after dropping null or whitespace-only entries and trimming the
 * rest, so ", ".JoinNonBlank(" a ", " ", null, "b") yields "a, b".
 */
using System.Collections.Generic;
using System.Linq;

internal static class NonBlankJoiner
{
    public static string JoinNonBlank(this string k, params string[] values) => k.JoinNonBlank(values as IEnumerable<string>);
    public static string JoinNonBlank(this string k, IEnumerable<string> values) => string.Join(k, values.Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => e.Trim()));
}
