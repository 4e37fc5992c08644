/*
 * Opens a zip archive with UTF-8 entry names, adds files to it, and closes it.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

public sealed class ZipWriter
{
	private ZipArchive archive;

	public ZipWriter(string path, bool overwrite)
	{
		// With overwrite a new archive is created; otherwise an existing file is opened in Update
		// mode and appended to.
		if (overwrite && File.Exists(path))
			File.Delete(path);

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
			archive.Dispose();
		// Nulling the field makes Close safe to repeat, but AddFile after Close has no archive.
		archive = null;
	}

	public void AddFile(string sourcePath, string entryName)
	{
		// Update mode does not replace entries, so a repeated name adds a second entry.
		archive.CreateEntryFromFile(sourcePath, entryName, CompressionLevel.Optimal);
	}
}
