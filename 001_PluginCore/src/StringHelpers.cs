using System.IO;
using System.Text.RegularExpressions;

internal sealed class StringHelpers
{
    /// <summary>
    /// A null second part always yields the first, whatever the position; an unknown position also
    /// falls back to the first.
    /// </summary>
    public static string ComposeLabel(string str1, string str2, int positionStrings)
    {
        if (str2 == null)
        {
            return str1;
        }

        switch (positionStrings)
        {
            case 0:
                return str1;
            case 1:
                return str2;
            case 2:
                return str2 + ResourceStrings.hws(445988216) + str1;
            case 3:
                return str1 + ResourceStrings.hws(445988216) + str2;
        }

        return str1;
    }

    public static string AppendCleanedName(string text, string revisionDescription)
    {
        // Whitespace-only or null descriptions are treated as absent and a fixed suffix is
        // appended instead.
        if (!string.IsNullOrWhiteSpace(revisionDescription))
        {
            var pattern = ResourceStrings.hws(445982566);
            // Trim runs after the pattern removal so spaces left behind by removed characters do
            // not reach the label.
            var s = Regex.Replace(revisionDescription, pattern, string.Empty).Trim();
            return text + ResourceStrings.hws(445981272) + s;
        }

        return text += ResourceStrings.hws(445982569);
    }

    public static string GetBaseFileName(string typeName)
    {
        // Only the last path segment is kept and its final extension dropped, so "a.b.c" gives
        // "a.b".
        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(typeName);
        return fileNameWithoutExtension;
    }
}
