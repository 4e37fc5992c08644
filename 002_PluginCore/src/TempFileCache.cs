/*
 * Manages a shared temporary cache folder and extracts font data for export. Static members share
 * SyncRoot and the lazily set cacheDirectory, so every folder operation first calls
 * EnsureCacheDirectory. PrepareExport removes cache folders older than a day, opens a fresh
 * archive folder and scans the elements. It then fills CachedFiles with font bytes, keyed by
 * attachment file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class TempFileCache
{
	internal Dictionary<string, byte[]> CachedFiles = new Dictionary<string, byte[]>();

	private static object SyncRoot = new object();

	private static string cacheDirectory = null;

	public static TemporaryFileProvider CreateArchive()
	{
		EnsureCacheDirectory();
		lock (SyncRoot)
		{
			Guid guid = Guid.NewGuid();
			// A new GUID in Base64, with three resolved tokens removed, gives each archive its own
			// folder name.
			string folderName = Convert.ToBase64String(guid.ToByteArray()).Replace(StringResolver.Decode(344105407), string.Empty).Replace(StringResolver.Decode(344105383), string.Empty)
				.Replace(StringResolver.Decode(344105391), string.Empty);
			return new TemporaryFileProvider(Path.Combine(cacheDirectory, folderName));
		}
	}

	public static void EnsureCacheDirectory()
	{
		object lockObj = SyncRoot;
		bool lockTaken = false;
		try
		{
			// This is the same as a lock statement. lockTaken makes sure Exit runs only if Enter
			// succeeded.
			System.Threading.Monitor.Enter(lockObj, ref lockTaken);
			if (null == cacheDirectory)
			{
				cacheDirectory = Path.Combine(AppPaths.GetUserTempRoot(), StringResolver.Decode(344105431));
				Directory.CreateDirectory(cacheDirectory);
			}
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(lockObj);
			}
		}
	}

	private static void DeleteExpiredDirectories()
	{
		EnsureCacheDirectory();
		lock (SyncRoot)
		{
			if (!Directory.Exists(cacheDirectory))
			{
				return;
			}
			string[] directories = Directory.GetDirectories(cacheDirectory);
			foreach (string directory in directories)
			{
				DateTime creationTime = Directory.GetCreationTime(directory);
				// The limit of 1440 minutes is 24 hours, measured from creation time in local
				// time.
				if ((DateTime.Now - creationTime).TotalMinutes > 1440.0)
				{
					try
					{
						// Delete errors, such as a folder still in use, are ignored so that the
						// remaining folders are still checked.
						Directory.Delete(directory, recursive: true);
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}

	public void PrepareExport(List<SheetElement> elements)
	{
		DeleteExpiredDirectories();
		ScanEngineBase scanEngine = CreateArchive();
		List<KeyValuePair<Glyph, int>> glyphs = new List<KeyValuePair<Glyph, int>>();
		Dictionary<string, FileAttachment> attachments = new Dictionary<string, FileAttachment>();
		foreach (SheetElement element in elements)
		{
			if (element is Glyph glyph)
			{
				glyphs.Add(new KeyValuePair<Glyph, int>(glyph, 0));
			}
			if (element is FileAttachment attachment && !string.IsNullOrEmpty(attachment.FileName))
			{
				// If two attachments share a file name, the later one replaces the earlier one.
				attachments[attachment.FileName] = attachment;
			}
		}
		scanEngine.ScanEntries(glyphs, attachments, DrawingLoader.filetypes.Dwfx, false);
		foreach (KeyValuePair<string, IIndexedTable> entry in scanEngine.ResultCache)
		{
			// Each result value must be a GlyphFont, otherwise the cast throws. If the stream read
			// fails, the stored bytes are null.
			byte[] bytes = ReadStreamBytes((GlyphFont)entry.Value);
			string fileName = entry.Key.Split('|')[0];
			FileAttachment source;
			IIndexedTable signature;
			// Bytes are kept only when a same-named attachment has non-empty Data and the scan
			// recorded a non-null fallback signature for that key.
			if (attachments.TryGetValue(fileName, out source) && source.Data != null && source.Data.Length != 0 && scanEngine.FallbackSignatures.TryGetValue(entry.Key, out signature) && signature != null)
			{
				CachedFiles[entry.Key] = bytes;
			}
		}
		try
		{
			if (CachedFiles.Count <= 0)
			{
				return;
			}
			// The entries are regrouped by the part of the key before '|', and the first entry in
			// key order is kept. For example, "a.ttf|1" and "a.ttf|2" become "a.ttf" holding the
			// bytes of "a.ttf|1". If this fails, CachedFiles stays as it was.
			CachedFiles = (from kv in CachedFiles
				orderby kv.Key
				group new KeyValueItem<string, byte[]>(kv.Key, kv.Value) by kv.Key.Split('|')[0] into g
				select g).ToDictionary((IGrouping<string, KeyValueItem<string, byte[]>> g) => g.Key, (IGrouping<string, KeyValueItem<string, byte[]>> g) => g.First().GetSecond());
		}
		catch
		{
		}
	}

	public byte[] ReadStreamBytes(GlyphFont subElement)
	{
		try
		{
			// The whole font stream is buffered in memory. Any error returns null instead of
			// throwing.
			using (Stream stream = subElement.GetFontStream())
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					stream.CopyTo(memoryStream);
					return memoryStream.ToArray();
				}
			}
		}
		catch (Exception)
		{
			return null;
		}
	}
}
