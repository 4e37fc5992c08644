/*
 * Checks whether a trimmed name has the shape of a short file name. The tilde falls at positions 1
 * to 6, the dot no later than position 8, at least one character separates them, the extension is
 * 1 to 3 characters, and only digits lie between tilde and dot. Example "PROGRA~1.TXT" has length
 * 12, tilde 6, dot 8 and extension 12-8-1=3, so it passes.
 */
using System;
using System.Linq;

internal sealed class ShortFileNameValidator
{
    public static bool IsShortFileName(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
        {
            return false;
        }
        string name = fileName.Trim();
        int length = name.Length;
        // Length must be 5 to 12, and the name must contain both resolved substrings.
        if (length < 5 || length > 12 || !name.Contains(StringResolver.Decode(344098780)) || !
        name.Contains(StringResolver.Decode(344090239)))
        {
            return false;
        }
        int tildeIndex = name.LastIndexOf('~');
        int dotIndex = name.LastIndexOf('.');
        int extensionLength = length - dotIndex - 1;
        // Indexes are from the last tilde and last dot, so a name with several of either is judged
        // by its final ones.
        if (tildeIndex >= dotIndex || System.Math.Abs(tildeIndex - dotIndex) < 1 || tildeIndex < 1 || tildeIndex > 6 || dotIndex > 8 || extensionLength < 1 || extensionLength > 3)
        {
            return false;
        }
        char[] digits = name.Substring(tildeIndex + 1, dotIndex - tildeIndex - 1)
        .ToCharArray();
        foreach (char digit in digits)
        {
            if (!char.IsDigit(digit))
            {
                return false;
            }
        }
        return true;
    }
}
