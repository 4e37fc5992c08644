/*
 * Joins strings with a separator after dropping null, empty and whitespace-only entries and
 * trimming the rest, so ", " with " a ", "", null, "b" gives "a, b"; the array overload forwards
 * to the enumerable one.
 */
using System.Collections.Generic;
using System.Linq;

internal static class JoinHelpers
{
    public static string JoinStrings(string separator, string[] values)
    {
        return JoinStrings(separator, values.AsEnumerable());
    }

    public static string JoinStrings(string separator, IEnumerable<string> values)
    {
        IEnumerable<string> parts = values
            .Where(value => !string.IsNullOrWhiteSpace(value))
            .Select(value => value.Trim());
        return string.Join(separator, parts);
    }
}
