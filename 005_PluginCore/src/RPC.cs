/*
 * Starts a service host from the console and converts GUIDs to and from a compact 22-character
 * text form. RunInDirectory reports progress and errors to the console and hands the target
 * location to CommandRouter. ShortGuidCodec packs the 128 GUID bits into one 8-bit group and five
 * 24-bit groups, writing each group as characters from DIGITS at six bits per character.
 */
using System;
using System.Text;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ConsoleHost
{
    public static void RunInDirectory(string requestUrl)
    {
        Console.WriteLine(Environment.NewLine + "STARTED");

        try
        {
            // A null request falls back to the current directory.
            string url = requestUrl ?? Environment.CurrentDirectory;

            Console.WriteLine(StringTable.Get(-417492500));
            Console.WriteLine();
            Console.WriteLine("ok, we managed to jsut connect.");
            Console.WriteLine(StringTable.Get(-417495903) + url);
            // Registers BaseClientService under the /BaseClientService path at that location.
            CommandRouter.Service<PluginCore.Shared.Services.BaseClientService>("/BaseClientService", url);
            return;
        }
        catch (Exception ex)
        {
            var st = new System.Diagnostics.StackTrace(ex);

            Console.WriteLine("ERROR: " + ex.Message + Environment.NewLine);
            Console.WriteLine(ex.InnerException == null
                    ? string.Empty
                    : ("Inner exception: " + ex.InnerException.Message + Environment.NewLine) ?? string.Empty);
            // Frame 1 may not exist, giving an empty number; without debug symbols the line number
            // is 0.
            Console.WriteLine("Line number: " + st.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine("StackTrace: " + ex.StackTrace);
            // Rethrows after logging, keeping the original stack trace.
            throw;
        }
    }
}

[System.Runtime.InteropServices.ComVisible(false)]
public static class ShortGuidCodec
{
    /// <summary>
    /// Alphabet indexed by 6-bit values; only its first 64 characters are ever looked up.
    /// </summary>
    static string DIGITS = StringTable.Get(-417577142);

    public static Guid FromShortString(string s)
    {
        uint[] b = new uint[6]; // Six groups of decodable bits.
        // Null maps to Guid.Empty, and any hyphen sends the text to the standard Guid parser.
        if (s == null) return Guid.Empty;
        if (s.Contains("-")) return new Guid(s); // standard hyphen-separated hex Guid.

        s = s.Trim('\''); // Strip any literal string delimiters in source text. 

        // After quotes are stripped, exactly 22 characters are needed: a 2-character group
        // followed by five 4-character groups.
        if (s.Length != 22) throw new ArgumentException("Invalid Guid.parse Base62 string:" + s);

        int start = 0;
        int length = 2;
        for (int i = 0; i < 6; i++)
        {
            string chunk = s.Substring(start, length);
            start += length;
            length = 4; // 2 + 5 * 4 = 22 chars.
            b[i] = Decode62(chunk);
        }

        // Group 0 supplies the top 8 bits of the first field and group 1 its low 24 bits; each
        // later group holds three consecutive bytes.
        uint a = b[0] * 16777216u + b[1];
        ushort c = (ushort)(b[2] / 0x100);
        ushort d = (ushort)((b[2] % 0x100) * 0x100 + b[3] / 0x10000);
        byte e = (byte)((b[3] / 0x100) % 0x100);
        byte f = (byte)((b[3] % 0x100));
        byte g = (byte)(b[4] / 0x10000);
        byte h = (byte)((b[4] / 0x100) % 0x100);
        byte l = (byte)(b[4] % 0x100);
        byte m = (byte)(b[5] / 0x10000);
        byte n = (byte)((b[5] / 0x100) % 0x100);
        byte p = (byte)(b[5] % 0x100);

        return new Guid(a, c, d, e, f, g, h, l, m, n, p);
    }

    public static string ToShortString(Guid g)
    {
        uint a;
        ushort b, c;
        uint[] bq = new uint[6];
        byte[] ByteStream = g.ToByteArray();
        // ToByteArray stores the first three fields little-endian, and BitConverter reads them
        // back in machine order.
        a = (uint)BitConverter.ToInt32(ByteStream, 0);
        b = (ushort)BitConverter.ToInt16(ByteStream, 4);
        c = (ushort)BitConverter.ToInt16(ByteStream, 6);
        byte d = ByteStream[8];
        byte e = ByteStream[9];
        byte f = ByteStream[10];
        byte gg = ByteStream[11];
        byte h = ByteStream[12];
        byte i = ByteStream[13];
        byte j = ByteStream[14];
        byte k = ByteStream[15];

        // For example, a = 0x01020304 gives group 0 = 1 and group 1 = 0x020304.
        bq[0] = a / 16777216;
        bq[1] = a % 16777216;

        bq[2] = (uint)(b * 256 + c / 256);
        bq[3] = (uint)((c % 256) * (0x10000) + (uint)(d * 256 + e));
        bq[4] = (uint)(f * 65536 + gg * 256 + h);
        bq[5] = (uint)(i * 65536 + j * 256 + k);
        StringBuilder buffer = new StringBuilder();
        // The first group gets two characters and the others four, 22 in all.
        int groups = 2;
        for (int m = 0; m < 6; m++)
        {
            string s = DigitsToLetters(bq[m], groups);
            buffer.Append(s);
            groups = 4;
        }
        return buffer.ToString();
    }

    private static string DigitsToLetters(uint z, int digs)
    {
        char[] valueArray = new char[digs];
        uint y = z;
        for (int l = 0; l < digs; l++)
        {
            // Fills characters from the right, six bits at a time.
            valueArray[digs - l - 1] = DIGITS[(int)(y % 64)];
            y /= 64;
        }
        // Throws when the value needs more characters than given, for example 4096 in two
        // characters.
        if (y != 0) throw new ArgumentException(StringTable.Get(-417576734));
        return new string(valueArray);
    }

    private static uint Decode62(string s)
    {
        int len = s.Length;
        if (len > 4) throw new ArgumentException("Ineffable Guid.decode62");
        uint x = 0;
        for (int ii = 0; ii < len; ii++)
        {
            int jj = -1;
            for (int i = 0; i < 64; i++)
            {
                if (DIGITS[i] == s[ii]) { jj = i; break; }
            }
            if (jj == -1) throw new ArgumentException("Ineffable Guid.decode62");
            // Each character's index comes from a linear scan of DIGITS and is shifted in six bits
            // at a time; unknown characters or more than four characters throw.
            x = (uint)((long)(x * 64) + jj);
        }
        return x;
    }
}
