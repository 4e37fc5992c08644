/*
 * Finds where a marker string, encoded as UTF-16 little-endian, first occurs in a file's bytes and
 * decodes up to 40 bytes (20 characters) from that point. ExtractCode then takes four characters
 * after the first separator in such text. FindSequence tries each offset in turn, and MatchesAt
 * compares the bytes one by one. Any read or decode failure returns null instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal sealed class BinaryScanner
{
    public static string ReadUnicodeSnippet(string path)
    {
        try
        {
            byte[] content = File.ReadAllBytes(path);
            string marker = StringTable.Get(-417468785);
            byte[] markerBytes = Encoding.Unicode.GetBytes(marker);
            int index = FindSequence(content, markerBytes);
            // A marker found at offset 0 is handled like no match (-1): both return null.
            if (index <= 0)
            {
                return null;
            }
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] snippet = content.Skip(index).Take(40).ToArray();
            return encoding.GetString(snippet);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static string ExtractCode(string text)
    {
        if (text == null)
        {
            return null;
        }
        // If the separator is at index 5, the result is characters 6 to 9. If the separator is
        // missing, IndexOf gives -1 and the cut starts at 0. Substring throws when fewer than four
        // characters follow the start.
        return text.Substring(text.IndexOf(StringTable.Get(-417500752)) + 1, 4);
    }

    private static int FindSequence(byte[] content, byte[] sequence)
    {
        for (int i = 0; i <= content.Length - sequence.Length; i++)
        {
            if (MatchesAt(content, sequence, i))
            {
                return i;
            }
        }
        return -1;
    }

    private static bool MatchesAt(byte[] content, byte[] sequence, int offset)
    {
        if (sequence.Length + offset > content.Length)
        {
            return false;
        }
        for (int i = 0; i < sequence.Length; i++)
        {
            if (sequence[i] != content[i + offset])
            {
                return false;
            }
        }
        return true;
    }
}
