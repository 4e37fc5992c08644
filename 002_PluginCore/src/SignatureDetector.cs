/*
 * Identifies an image format from the leading bytes of a buffer by comparing them with every
 * prefix in a signature table that is built once, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static partial class SignatureDetector
{
    private static KeyValuePair<byte[], ImageFormat>[] signatures = BuildSignatures();

    internal static ImageFormat DetectFileType(byte[] data)
    {
        ImageFormat result = ImageFormat.Unknown;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            // At most 8 bytes are read, so a signature longer than 8 bytes can never match, and a
            // buffer shorter than 8 bytes yields an equally short header.
            int length = Math.Min(data.Length, 8);
            byte[] header = new byte[length];
            memoryStream.Read(header, 0, length);
            // The loop does not stop at a match, so when several signatures match, the last one in
            // the table wins.
            for (int i = 0; i < SignatureDetector.signatures.Length; i++)
            {
                if (SignatureDetector.MatchesSignature(header, SignatureDetector.signatures[i].Key))
                {
                    result = SignatureDetector.signatures[i].Value;
                }
            }
        }
        return result;
    }

    private static bool MatchesSignature(byte[] header, byte[] signature)
    {
        if (header.Length < signature.Length)
        {
            return false;
        }
        for (int i = 0; i < signature.Length; i++)
        {
            if (header[i] != signature[i])
            {
                return false;
            }
        }
        return true;
    }
}
