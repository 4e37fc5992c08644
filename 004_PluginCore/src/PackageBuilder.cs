/*
 * Copies streams in 16 KB chunks and builds ZIP packages from files, one part for each source
 * file.
 */
using System;
using System.IO;
using System.IO.Packaging;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PackageBuilder
{
    public static void CopyStream(Stream source, Stream destination)
    {
        Int32 runningByteTotal = 0;

        byte[] buffer = new byte[1024 * 16];
        int bytesRead = 0;
        while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, bytesRead);
            runningByteTotal += bytesRead;

            // Flushes once more than 4,000,000 bytes have been written since the last flush, then
            // the count restarts; a 10,000,000 byte copy therefore flushes twice.
            if (runningByteTotal > 4000000)
            {
                destination.Flush();
                runningByteTotal = 0;
            }
        }
    }

    internal static ZipPackage CreatePackage(String path)
    {
        // FileMode.Create replaces any existing file at the path.
        return (ZipPackage)Package.Open(path, FileMode.Create);
    }

    internal static void AddFileToPackage(ZipPackage package, String fromPath, Uri path, String contentType, CompressionOption compressionSetting)
    {
        // Add a Package Part
        using (FileStream fileStream = new FileStream(fromPath, FileMode.Open, FileAccess.Read))
        {
            // The part is created only after the source opens, so a missing source file leaves no
            // empty part.
            PackagePart packagePartModel = package.CreatePart(path, contentType, compressionSetting);

            PackageBuilder.CopyStream(fileStream, packagePartModel.GetStream());

            fileStream.Close();
        }
    }
}
