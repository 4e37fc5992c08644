using System.Collections.Generic;

// The signature table of FileTypeDetector (FileTypeDetector.cs), its missing partial half: the
// leading bytes of each image format that ImageFormat names.
internal static partial class FileTypeDetector
{
    private static KeyValuePair<byte[], ImageFormat>[] CreateSignatures()
    {
        return new[]
        {
            new KeyValuePair<byte[], ImageFormat>(new byte[] { 0xFF, 0xD8, 0xFF }, ImageFormat.Jpg),
            new KeyValuePair<byte[], ImageFormat>(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, ImageFormat.Png)
        };
    }
}
