/*
 * Opens a zip file for adding files. It creates the file, or appends to it when it exists and
 * overwrite is false; Close releases it and may be called repeatedly.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
public sealed class PackageZipWriter
{
	private ZipArchive archive;

	public PackageZipWriter(string path, bool overwrite)
	{
		if (overwrite && File.Exists(path))
		{
			File.Delete(path);
		}

		if (!File.Exists(path))
		{
			archive = ZipFile.Open(path, ZipArchiveMode.Create, new UTF8Encoding());
			return;
		}

		archive = ZipFile.Open(path, ZipArchiveMode.Update, new UTF8Encoding());
	}

	public void Close()
	{
		if (archive != null)
		{
			archive.Dispose();
		}
		archive = null;
	}

	public void AddFileEntry(string sourceFileName, string entryName)
	{
		// Must be called before Close, because Close sets archive to null.
		archive.CreateEntryFromFile(sourceFileName, entryName, CompressionLevel.Optimal);
	}
}
