using System.Collections.Generic;

internal static partial class FileTypeDetector
{
    private static KeyValuePair<byte[], ImageFormat>[] Signatures = CreateSignatures();
    
    /// <summary>
    /// Compares at most the first 8 bytes against every signature. The last match in table order
    /// wins, and no match gives Unknown.
    /// </summary>
    internal static ImageFormat DetectFileType(byte[] data)
    {
        ImageFormat result = ImageFormat.Unknown;
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
        {
            int count = System.Math.Min(data.Length, 8);
            byte[] header = new byte[count];
            stream.Read(header, 0, count);
            for (int num = 0; num < Signatures.Length; num++)
            {
                if (StartsWithSignature(header, Signatures[num].Key))
                {
                    result = Signatures[num].Value;
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// A header shorter than the signature never matches, so short data can't index past its end.
    /// </summary>
    private static bool StartsWithSignature(byte[] header, byte[] signature)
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
