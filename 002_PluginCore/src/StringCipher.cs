/*
 * Encrypts strings with Rijndael under one fixed key and IV and encodes the cipher bytes as text
 * of three decimal digits per byte. Encrypt goes from UTF-8 bytes through the encryptor to
 * FormatByteString, and Decrypt reverses this through ParseByteString and the decryptor. The
 * transforms are built once in the constructor and reused by every call on the instance.
 * GenerateKey and GenerateIV return fresh random values and play no part in the instance's own
 * key.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public sealed class StringCipher
{
    private byte[] key;
    private byte[] iv;
    private ICryptoTransform encryptor;
    private ICryptoTransform decryptor;
    private UTF8Encoding encoding;

    public StringCipher()
    {
        // One fixed key and IV, the same in every run, so that LoginPage can decrypt, in a later
        // run, the token that it encrypted into the credential store.
        key = new byte[] { 234, 215, 118, 84, 121, 8, 96, 233, 254, 209, 197, 163, 14, 123, 45, 164, 247, 207, 113, 101, 221, 73, 242, 80, 179, 196, 87, 91, 169, 217, 125, 242 };
        iv = new byte[] { 193, 63, 74, 84, 15, 98, 38, 135, 173, 55, 128, 214, 64, 198, 17, 96 };
        // RijndaelManaged defaults to 128-bit blocks, CBC and PKCS7 padding. Output is the
        // plaintext length rounded up to the next multiple of 16, so 5 bytes give 16 and 16 bytes
        // give 32.
        var rijndael = new RijndaelManaged();
        encryptor = rijndael.CreateEncryptor(key, iv);
        decryptor = rijndael.CreateDecryptor(key, iv);
        encoding = new UTF8Encoding();
    }

    //Generate random Key and IV    
    public static byte[] GenerateKey()
    {
        var myRijndael = new RijndaelManaged();
        myRijndael.GenerateKey();
        return myRijndael.Key;
    }

    public static byte[] GenerateIV()
    {
        var myRijndael = new RijndaelManaged();
        myRijndael.GenerateIV();
        return myRijndael.IV;
    }

    public string Encrypt(string plainText)
    {
        return FormatByteString(EncryptToBytes(plainText));
    }

    public byte[] EncryptToBytes(string plainText)
    {
        byte[] plainBytes = encoding.GetBytes(plainText);

        using (var msEncrypt = new MemoryStream())
        {
            var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            csEncrypt.Write(plainBytes, 0, plainBytes.Length);
            // FlushFinalBlock writes the padded last block. Without it, the final block would be
            // missing from the buffer.
            csEncrypt.FlushFinalBlock();
            msEncrypt.Position = 0;
            var result = new byte[msEncrypt.Length];
            msEncrypt.Read(result, 0, result.Length);
            csEncrypt.Close();
            msEncrypt.Close();
            return result;
        }
    }

    public string Decrypt(string encryptedText)
    {
        return DecryptBytes(ParseByteString(encryptedText));
    }

    public string DecryptBytes(byte[] encryptedBytes)
    {
        using (var msDecrypt = new MemoryStream())
        {
            using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
            {
                csDecrypt.Write(encryptedBytes, 0, encryptedBytes.Length);
                csDecrypt.FlushFinalBlock();
                msDecrypt.Position = 0;
                var result = new byte[msDecrypt.Length];
                msDecrypt.Read(result, 0, result.Length);
                msDecrypt.Close();
                return encoding.GetString(result);
            }
        }
    }

    public byte[] ParseByteString(string byteString)
    {
        if (byteString.Length == 0)
            throw new Exception("Invalid Input");

        // Each byte takes exactly three digits, so "072101" gives 72 and 101. The length must be a
        // multiple of three, or the last Substring runs past the end and throws.
        var ByteArray = new byte[byteString.Length / 3];
        int x = 0, i = 0;
        do
        {
            var s = byte.Parse(byteString.Substring(x, 3));
            ByteArray[i++] = s;
            x += 3;
        } while (x < byteString.Length);

        return ByteArray;
    }

    public string FormatByteString(byte[] bytes)
    {
        var ret = string.Empty;
        for (int i = 0; i <= bytes.GetUpperBound(0); i++)
        {
            var s = bytes[i];
            // The value is left-padded to three digits so ParseByteString can split fixed-width
            // groups: 7 becomes "007", 42 becomes "042" and 200 stays "200".
            if (s < 10)
                ret += "00" + s.ToString();
            else if (s < 100)
                ret += "0" + s.ToString();
            else
                ret += s.ToString();
        }

        return ret;
    }

}
