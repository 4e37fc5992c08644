/*
 * Writes files into a ZIP-based System.IO.Packaging package. CreatePackage creates the package
 * file, overwriting any existing one, and AddFileToPackage creates a part at the given URI and
 * copies a source file into it through CopyStream.
 */
using System;
using System.IO;
using System.IO.Packaging;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PackageWriter
{
	public static void CopyStream(Stream src, Stream dest)
	{
		int num = 0;
		byte[] array = new byte[16384];
		int num2;
		// Copies in 16 KB chunks until Read returns 0, flushing the destination each time more
		// than 4,000,000 bytes have passed since the last flush.
		while ((num2 = src.Read(array, 0, 16384)) > 0)
		{
			dest.Write(array, 0, num2);
			num += num2;
			if (num > 4000000)
			{
				dest.Flush();
				num = 0;
			}
		}
	}

	internal static ZipPackage CreatePackage(string strZipFile)
	{
		return (ZipPackage)Package.Open(strZipFile, System.IO.FileMode.Create);
	}

	internal static void AddFileToPackage(ZipPackage p, string source, Uri target, string partType, CompressionOption compressionOption)
	{
		FileStream fileStream = new FileStream(source, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		PackagePart packagePart = p.CreatePart(target, partType, compressionOption);
		Stream stream = packagePart.GetStream();
		CopyStream(fileStream, stream);
		fileStream.Close();
	}
}
