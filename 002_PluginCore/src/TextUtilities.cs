using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class TextUtilities
{
    /// <summary>
    /// Characters rejected in names; membership is exact, with no range checks.
    /// </summary>
    private static HashSet<char> invalidChars = new HashSet<char>(new[]{char.MinValue,
'\x0001',
'\x0002',
'\x0005',
'\a',
'\b',
'\t',
'\n',
'\v',
'\f',
'\r',
'\x0013',
'\x001A',
'\x001B',
'\x001F'});

    /// <summary>
    /// Check if a string contains a control character
    /// </summary>
    /// <param name="input">this string</param>
    /// <param name="badChar">what the character is</param>
    /// <returns>if a character is illegal or not</returns>
    public static bool TryFindControlChar(string input, out char? badChar)
    {
        foreach (char c in input)
        {
            // Upper-casing leaves control characters unchanged, so this matches the character
            // itself.
            if (invalidChars.Contains(char.ToUpper(c)))
            {
                // Reports the first offending character found, scanning from the start.
                badChar = c;
                return true;
            }
        }
        badChar = null;
        return false;
    }

    public static bool ContainsControlChar(string input)
    {
        // An empty string has no characters, so it returns false.
        return TryFindControlChar(input, out _);
    }

    /// <summary>
    /// get the file extension of a path
    /// </summary>
    /// <param name="path">this string</param>
    /// <returns>the file extension</returns>
    public static string GetLastDotSegment(string path)
    {
        if (path != null && path.Length > 0)
        {
            // Returns the text after the last dot: "a.b.txt" gives "txt". A path with no dot
            // returns the whole path.
            string[] split = path.Split('.');
            if (split.Length > 0)
            {
                return split[split.Length - 1];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// get the filename without the file extension since Path doesnt like dots in filenames
    /// </summary>
    /// <param name="path">this string</param>
    /// <returns>path without file extension</returns>
    public static string GetBaseFileName(string path)
    {
        string result = path;
        // Path.GetFileNameWithoutExtension also drops the directory part, so a changed result is
        // the bare file name.
        if (Path.HasExtension(path))
        {
            // The extension check above ensures a dot exists and is not the last character, so
            // index + 1 stays in range.
            int index = path.LastIndexOf('.');
            // keep the path as it is when the last dot is followed by a space
            if (!(path.Length > index && path[index + 1] == ' '))
                result = Path.GetFileNameWithoutExtension(path);
        }
        return result;
    }

    /// <summary>
    /// change the file extension of a path
    /// </summary>
    /// <param name="path">this string</param>
    /// <param name="extension">the new file extension</param>
    /// <returns></returns>
    public static string ReplaceExtension(string path, string extension)
    {
        // A null extension removes the existing one. An extension without a leading dot gets one
        // added.
        return Path.ChangeExtension(path, extension);
    }
}
