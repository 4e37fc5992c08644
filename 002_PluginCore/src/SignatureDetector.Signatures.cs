using System.Collections.Generic;

internal static partial class SignatureDetector
{
    /// <summary>
    /// The leading bytes of the two image formats that drawings carry (JPEG's start-of-image
    /// marker, PNG's file signature).
    /// </summary>
    private static KeyValuePair<byte[], ImageFormat>[] BuildSignatures()
    {
        return new[]
        {
            new KeyValuePair<byte[], ImageFormat>(new byte[] { 0xFF, 0xD8, 0xFF }, ImageFormat.Jpg),
            new KeyValuePair<byte[], ImageFormat>(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, ImageFormat.Png),
        };
    }
}
