/*
 * Small string helpers for building labels and file names.
 */
using System.IO;
using System.Text.RegularExpressions;

internal sealed class StringHelpers
{
    public static string ComposeLabel(string first, string second, int positionStrings)
    {
        if (second == null)
        {
            return first;
        }

        // 0 gives first, 1 gives second, 2 gives second then first and 3 gives first then second,
        // joined by the same separator; any other value, or a null second, gives first.
        switch (positionStrings)
        {
            case 0:
                return first;
            case 1:
                return second;
            case 2:
                return second + ResourceStrings.hws(445988216) + first;
            case 3:
                return first + ResourceStrings.hws(445988216) + second;
        }

        return first;
    }

    public static string AppendCleanedName(string text, string revisionDescription)
    {
        if (!string.IsNullOrWhiteSpace(revisionDescription))
        {
            var pattern = ResourceStrings.hws(445982566);
            var cleaned = Regex.Replace(revisionDescription, pattern, string.Empty).Trim();
            return text + ResourceStrings.hws(445981272) + cleaned;
        }

        // A null, empty or whitespace description appends a fixed suffix instead of a cleaned
        // name.
        return text += ResourceStrings.hws(445982569);
    }

    public static string GetBaseFileName(string typeName)
    {
        // Drops the directory and only the last extension: a path ending in b.c.d gives b.c.
        return Path.GetFileNameWithoutExtension(typeName);
    }
}
