/*
 * Encrypts strings into text made of three-character byte groups and decrypts such text back,
 * using UTF-8 and the ICryptoTransform fields. Encrypt passes the UTF-8 bytes through the
 * encryptor in a CryptoStream, and BytesToString writes each output byte as text. Decrypt reverses
 * this with ParseBytes and the decryptor. The encryptor, decryptor and encoding fields are used
 * directly, so they must be set before either direction is called. GenerateKey and GenerateIV
 * produce random Rijndael key and IV bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public sealed class StringCipher
{
    private byte[] key;
    private byte[] iv;
    private ICryptoTransform encryptor;
    private ICryptoTransform decryptor;
    private UTF8Encoding encoding;

    public static byte[] GenerateKey()
    {
        // Each call uses a fresh RijndaelManaged instance, so the key is unrelated to any IV from
        // GenerateIV.
        RijndaelManaged managed1 = new RijndaelManaged();
        managed1.GenerateKey();
        return managed1.Key;
    }

    public static byte[] GenerateIV()
    {
        RijndaelManaged managed1 = new RijndaelManaged();
        managed1.GenerateIV();
        return managed1.IV;
    }

    public string Encrypt(string text)
    {
        return BytesToString(this.EncryptToBytes(text));
    }

    public byte[] EncryptToBytes(string text)
    {
        byte[] bytes = this.encoding.GetBytes(text);
        using (MemoryStream stream1 = new MemoryStream())
        {
            CryptoStream stream = new CryptoStream(stream1, this.encryptor, CryptoStreamMode.Write);
            stream.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock writes the final padded block; without it the ciphertext would be
            // missing its last block.
            stream.FlushFinalBlock();
            // Rewinds the memory stream so the whole ciphertext is read into the buffer.
            stream1.Position = 0L;
            byte[] buffer = new byte[stream1.Length];
            stream1.Read(buffer, 0, buffer.Length);
            stream.Close();
            stream1.Close();
            return buffer;
        }
    }

    public string Decrypt(string text)
    {
        return this.DecryptFromBytes(ParseBytes(text));
    }

    public string DecryptFromBytes(byte[] data)
    {
        using (MemoryStream stream1 = new MemoryStream())
        {
            CryptoStream stream = new CryptoStream(stream1, this.decryptor, CryptoStreamMode.Write);
            try
            {
                stream.Write(data, 0, data.Length);
                // Completing the final block here can throw a CryptographicException when the key
                // or data is wrong.
                stream.FlushFinalBlock();
                stream1.Position = 0L;
                byte[] buffer = new byte[stream1.Length];
                stream1.Read(buffer, 0, buffer.Length);
                stream1.Close();
                return this.encoding.GetString(buffer);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
    }

    public byte[] ParseBytes(string text)
    {
        // Empty input throws. Otherwise each three-character group is parsed as one byte, and
        // byte.Parse throws on values above 255.
        if (text.Length == 0)
        {
            throw new Exception(Strings.fbt(-144820046));
        }
        // "065066" gives the two bytes {65, 66}; a length of 7 sizes the buffer at 2, then
        // Substring(6, 3) runs past the end and throws.
        byte[] buffer = new byte[text.Length / 3];
        int index = 0;
        int count = 0;
        do
        {
            byte num = byte.Parse(text.Substring(index, 3));
            buffer[count++] = num;
            index += 3;
        }
        while (index < text.Length);
        return buffer;
    }

    public string BytesToString(byte[] data)
    {
        string str = string.Empty;
        for (int index = 0; index <= data.GetUpperBound(0); index++)
        {
            byte num = data[index];
            // One- and two-digit values get different prefixes from Strings.fbt; ParseBytes reads
            // the result back in fixed three-character groups.
            if (num < 10)
            {
                str = (str + Strings.fbt(-144827251)) + num.ToString();
            }
            else if (num < 100)
            {
                str = (str + Strings.fbt(-144819391)) + num.ToString();
            }
            else
            {
                str = str + num.ToString();
            }
        }
        return str;
    }
}
