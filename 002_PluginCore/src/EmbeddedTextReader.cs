using System;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Reads a whole file into memory once, in the constructor, and finds text in it by searching for
/// the UTF-16 bytes of a name. ExtractText returns a fixed number of bytes starting at the match,
/// decoded as UTF-16, and reduces one particular name to the value on its first "key: value" line.
/// ExtractCode and MatchesName are string helpers for working with such results and with
/// dash-separated names.
/// </summary>
public sealed class EmbeddedTextReader
{
    private string _filePath;
    private byte[] _data;

    public EmbeddedTextReader(string path)
    {
        // ReadData returns null on any failure; ExtractText then throws inside its try on the null
        // array and falls into the general catch, returning null with no error text.
        _data = ReadData(path);
    }

    public string ExtractText(string name, int length, out string error)
    {
        error = null;
        try
        {
            byte[] pattern = Encoding.Unicode.GetBytes(name);
            int index = IndexOf(_data, pattern);
            if (index <= 0)
            {
                return null;
            }
            UnicodeEncoding encoding = new UnicodeEncoding();
            // length counts bytes, not characters: the slice starts with the name itself, and 40
            // bytes decode to at most 20 UTF-16 characters. Take stops early at the end of the
            // data.
            byte[] slice = _data.Skip(index).Take(length).ToArray();
            if (name == StringResolver.Decode(344072202))
            {
                return ParseFirstLineValue(encoding.GetString(slice));
            }
            return encoding.GetString(slice);
        }
        catch (DirectoryNotFoundException ex)
        {
            error = StringResolver.Decode(344072231) + _filePath + StringResolver.Decode(344072277) + ex.Message;
            return null;
        }
        catch (FileNotFoundException ex)
        {
            error = StringResolver.Decode(344072310) + Path.GetFileName(_filePath) + StringResolver.Decode(344072277) + ex.Message;
            return null;
        }
        catch (IOException ex)
        {
            error = StringResolver.Decode(344072310) + Path.GetFileName(_filePath) + StringResolver.Decode(344073742) + ex.Message;
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public string ExtractCode(string text)
    {
        if (text == null)
        {
            return null;
        }
        // The result is the four characters after the first decoded separator. If the separator is
        // absent, IndexOf gives -1 and the start becomes 0; Substring throws if fewer than four
        // characters remain.
        return text.Substring(text.IndexOf(StringResolver.Decode(344073742)) + 1, 4);
    }

    public bool MatchesName(string name, string fullName)
    {
        if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(fullName))
        {
            return false;
        }
        // The name is compared with everything before the last dash, so "A-B-3" matches "A-B" but
        // not "A".
        int dashIndex = fullName.LastIndexOf('-');
        if (dashIndex < 0)
        {
            return false;
        }
        return name == fullName.Substring(0, dashIndex);
    }

    private byte[] ReadData(string path)
    {
        try
        {
            // The whole file is read, using the stream length as the byte count.
            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read)))
            {
                // The cast to int limits the file to int.MaxValue bytes.
                return reader.ReadBytes((int)reader.BaseStream.Length);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    private string ParseFirstLineValue(string text)
    {
        if (text == null)
        {
            return null;
        }
        // This takes the first line's text between the first and second colon, trimmed: "Key:
        // 12\nrest" gives "12". With no colon the index throws, and ExtractText's catch returns
        // null.
        return text.Split('\n')[0].Split(':')[1].Trim();
    }

    private int IndexOf(byte[] data, byte[] pattern)
    {
        // A plain first-match scan; the loop bound keeps the pattern inside the data, so the
        // length check in MatchesAt never fails from here.
        for (int i = 0; i <= data.Length - pattern.Length; i++)
        {
            if (MatchesAt(data, pattern, i))
            {
                return i;
            }
        }
        return -1;
    }

    private bool MatchesAt(byte[] data, byte[] pattern, int offset)
    {
        if (pattern.Length + offset > data.Length)
        {
            return false;
        }
        for (int i = 0; i < pattern.Length; i++)
        {
            if (pattern[i] != data[i + offset])
            {
                return false;
            }
        }
        return true;
    }
}
