/*
 * Pulls a short UTF-16 text fragment out of a binary file by searching its raw bytes for a marker
 * string, and cuts a four-character code out of such text. ReadTextSnippet returns null on any
 * failure and ExtractCodeSegment passes null through, so the two can be chained.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal static class FileScanner
{
    public static string ReadTextSnippet(string path)
    {
        try
        {
            byte[] content = File.ReadAllBytes(path);
            string marker = StringResolver.Decode(344111409);
            byte[] markerBytes = Encoding.Unicode.GetBytes(marker);
            int index = IndexOf(content, markerBytes);
            // A marker at offset 0 is treated the same as not found (-1).
            if (index <= 0)
                return null;

            UnicodeEncoding encoding = new UnicodeEncoding();
            // 40 bytes are 20 UTF-16 characters starting at the marker itself, or fewer near the
            // end of the file.
            byte[] snippet = content.Skip(index).Take(40).ToArray();
            return encoding.GetString(snippet);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static string ExtractCodeSegment(string text)
    {
        if (text == null)
            return null;

        // If the delimiter is absent, IndexOf gives -1, so the four characters start at index 0.
        return text.Substring(text.IndexOf(StringResolver.Decode(344073742)) + 1, 4);
    }

    private static int IndexOf(byte[] data, byte[] pattern)
    {
        for (int i = 0; i <= data.Length - pattern.Length; i++)
        {
            if (MatchesAt(data, pattern, i))
                return i;
        }
        return -1;
    }

    private static bool MatchesAt(byte[] data, byte[] pattern, int offset)
    {
        if (pattern.Length + offset > data.Length)
            return false;

        for (int i = 0; i < pattern.Length; i++)
        {
            if (pattern[i] != data[i + offset])
                return false;
        }
        return true;
    }
}
