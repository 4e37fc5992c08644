/*
 * Writes files into a ZIP-based System.IO.Packaging package. CreateZipPackage opens a new package
 * file, and AddFileToPackage creates a part in it and streams a file's bytes into that part
 * through CopyStream.
 */
using System;
using System.IO;
using System.IO.Packaging;

internal sealed class ZipPackageWriter
{
	public static void CopyStream(Stream source, Stream destination)
	{
		int bytesSinceFlush = 0;
		byte[] buffer = new byte[16384];
		int bytesRead;
		// Data is copied in 16 KB chunks, and the destination is flushed after more than 4,000,000
		// bytes have been written since the last flush.
		while ((bytesRead = source.Read(buffer, 0, 16384)) > 0)
		{
			destination.Write(buffer, 0, bytesRead);
			bytesSinceFlush += bytesRead;
			if (bytesSinceFlush > 4000000)
			{
				destination.Flush();
				bytesSinceFlush = 0;
			}
		}
	}

	internal static ZipPackage CreateZipPackage(string path)
	{
		// FileMode.Create replaces any existing file at the path.
		return (ZipPackage)Package.Open(path, FileMode.Create);
	}

	internal static void AddFileToPackage(ZipPackage package, string filePath, Uri partUri, string contentType, CompressionOption compressionOption)
	{
		FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
		// CreatePart throws if the package already holds a part with this URI.
		PackagePart packagePart = package.CreatePart(partUri, contentType, compressionOption);
		Stream target = packagePart.GetStream();
		CopyStream(fileStream, target);
		fileStream.Close();
	}
}
