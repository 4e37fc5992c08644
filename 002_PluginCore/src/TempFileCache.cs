using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Holds bytes extracted from drawing elements, keyed by entry key, and manages a shared cache
/// folder on disk.
/// </summary>
internal sealed class TempFileCache
{
	internal Dictionary<string, byte[]> CachedFiles = new Dictionary<string, byte[]>();

	private static object SyncRoot = new object();

	private static string cacheDirectory = null;

	/// <summary>
	/// Each archive gets its own folder named from a new Guid's base64 text with certain characters
	/// stripped so it can serve as a path segment.
	/// </summary>
	public static TemporaryFileProvider CreateArchive()
	{
		EnsureCacheDirectory();
		lock (SyncRoot)
		{
			Guid guid = Guid.NewGuid();
			string value = Convert.ToBase64String(guid.ToByteArray()).Replace(StringResolver.Decode(344105407), string.Empty).Replace(StringResolver.Decode(344105383), string.Empty)
				.Replace(StringResolver.Decode(344105391), string.Empty);
			return new TemporaryFileProvider(Path.Combine(cacheDirectory, value));
		}
	}

	/// <summary>
	/// Resolves and creates the cache folder once per process; later calls reuse the stored path.
	/// </summary>
	public static void EnsureCacheDirectory()
	{
		object lockObj = SyncRoot;
		bool lockTaken = false;
		try
		{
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

	/// <summary>
	/// Removes archive folders created more than 1440 minutes (one day) ago; a folder that cannot
	/// be deleted is skipped and retried on a later call.
	/// </summary>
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
			foreach (string text in directories)
			{
				DateTime creationTime = Directory.GetCreationTime(text);
				if ((DateTime.Now - creationTime).TotalMinutes > 1440.0)
				{
					try
					{
						Directory.Delete(text, recursive: true);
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
		List<KeyValuePair<Glyph, int>> list = new List<KeyValuePair<Glyph, int>>();
		Dictionary<string, FileAttachment> dictionary = new Dictionary<string, FileAttachment>();
		foreach (SheetElement item in elements)
		{
			if (item is Glyph item2)
			{
				list.Add(new KeyValuePair<Glyph, int>(item2, 0));
			}
			// Attachments with an empty file name are ignored; a repeated name keeps the last
			// attachment.
			if (item is FileAttachment attachment && !string.IsNullOrEmpty(attachment.FileName))
			{
				dictionary[attachment.FileName] = attachment;
			}
		}
		scanEngine.ScanEntries(list, dictionary, DrawingLoader.filetypes.Dwfx, false);
		foreach (KeyValuePair<string, IIndexedTable> entry in scanEngine.ResultCache)
		{
			byte[] value = ReadStreamBytes((GlyphFont)entry.Value);
			// The part before the first '|' is the attachment file name the entry came from.
			string key = entry.Key.Split('|')[0];
			FileAttachment value2;
			IIndexedTable value3;
			// Bytes are cached only when the source attachment has data and a fallback signature
			// exists for the same key.
			if (dictionary.TryGetValue(key, out value2) && value2.Data != null && value2.Data.Length != 0 && scanEngine.FallbackSignatures.TryGetValue(entry.Key, out value3) && value3 != null)
			{
				CachedFiles[entry.Key] = value;
			}
		}
		try
		{
			if (CachedFiles.Count <= 0)
			{
				return;
			}
			// Collapses entries to one per file name, taking the first by sorted key; any failure
			// leaves the ungrouped cache in place.
			Dictionary<string, byte[]> dictionary2 = (from kv in CachedFiles
				orderby kv.Key
				group new KeyValueItem<string, byte[]>(kv.Key, kv.Value) by kv.Key.Split('|')[0] into g
				select g).ToDictionary((IGrouping<string, KeyValueItem<string, byte[]>> g) => g.Key, (IGrouping<string, KeyValueItem<string, byte[]>> g) => g.First().GetSecond());
			CachedFiles = dictionary2;
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns null if the stream cannot be read, so callers may cache null values.
	/// </summary>
	public byte[] ReadStreamBytes(GlyphFont subElement)
	{
		try
		{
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
