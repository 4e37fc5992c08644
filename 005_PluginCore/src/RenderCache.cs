/*
 * Renders export items through a ConversionBatch in a fresh temp folder and caches one image byte
 * array per blob name. Render first deletes working folders older than a day and collects source
 * files and named blobs. It then runs the conversion and reads each result's bytes. It keeps only
 * results whose key prefix names a non-empty blob with a provider. The static temp root is created
 * once under SyncRoot and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class RenderCache
{
	internal Dictionary<string, byte[]> RenderedPages = new Dictionary<string, byte[]>();

	public RenderCache()
	{
	}

	private static readonly object SyncRoot = new object();
	private static string _guidDirectory = null;

	public static TempDirectory CreateTempFile()
	{
		EnsureTempRoot();
		lock (SyncRoot)
		{
			var newId = Guid.NewGuid();
			// A Guid is 16 bytes, which gives 24 Base64 characters; stripping the "==" padding and
			// any '/' or '+' leaves at most 22.
			var safeId = Convert.ToBase64String(newId.ToByteArray()).Replace("/", string.Empty).Replace("+", string.Empty).Replace("=", string.Empty); // Remove URL chars so the id can be used as a folder name

			return new TempDirectory(Path.Combine(_guidDirectory, safeId));
		}
	}

	/// <summary>
	/// Ensure the shared working directory is created
	/// </summary>
	public static void EnsureTempRoot()
	{
		lock (SyncRoot) {
			if (_guidDirectory == null) {
				_guidDirectory = Path.Combine(TempStorage.GetSharedRootPath(), StringTable.cxg(-417466775));
				Directory.CreateDirectory(_guidDirectory);
			}
		}
	}

	/// <summary>
	/// Iterate over the working directories and delete those older than a day
	/// </summary>
	private static void _clearOutTemporaryDirectories() {
		EnsureTempRoot();
		lock (SyncRoot) {
			if (!Directory.Exists(_guidDirectory)) {
				return;
			}
			foreach( var path in Directory.GetDirectories(_guidDirectory)) {
				var dateTime = Directory.GetCreationTime(path);
				// 1440 minutes is 24 hours; delete failures are swallowed so one locked folder
				// does not stop the sweep.
				if ((DateTime.Now - dateTime).TotalMinutes > 1440d) {
					try {
						Directory.Delete(path,true);
					}
					catch(Exception) {
					}
				}
			}
		}
	}

	public void Render(List<ElementReader> exportList)
	{
		_clearOutTemporaryDirectories();
		ConversionBatch process = CreateTempFile();

		var sources = new List<KeyValuePair<SourceFile, int>>();
		var blobs = new Dictionary<string, EmbeddedBlob>();
		foreach (var item in exportList)
		{
			var source = item as SourceFile;
			if (source != null)
			{
				sources.Add(new KeyValuePair<SourceFile, int>(source, 0));
			}
			var blob = item as EmbeddedBlob;
			// A later blob with the same name replaces the earlier one.
			if (blob != null && blob.Name != null && blob.Name != string.Empty)
			{
				blobs[blob.Name] = blob;
			}
		}

		process.elf(sources, blobs, FileFormats.filetypes.dwfx, false);

		// Place the keyed images into a dictionary / hash mapping
		foreach (var result in process.ela)
		{
			var imageBytes = ReadResultBytes((ExportResult3)result.Value);
			// Keys look like "name|…"; the part before the first '|' is matched against blob
			// names.
			var id = result.Key.Split('|')[0];

			// encode image to the byte array cache
			if (blobs.TryGetValue(id, out var blob) && blob.Data != null && blob.Data.Length != 0
				&& process.eld.TryGetValue(result.Key, out var provider) && provider != null)
			{
				RenderedPages[result.Key] = imageBytes;
			}
		}

		// Keep one image per key prefix
		try
		{
			if (RenderedPages.Count > 0)
			{
				// After ordering by key, the first entry of each prefix group wins, so "a|1" and
				// "a|2" collapse into one entry keyed "a". Cache keys change from full result keys
				// to prefixes, and any grouping error is swallowed, leaving the cache unchanged.
				RenderedPages = RenderedPages
									.OrderBy(iconPair => iconPair.Key)
									.GroupBy(dgn => dgn.Key.Split('|')[0], doc => new Pair<string, byte[]>(doc.Key, doc.Value))
									.ToDictionary(
										dvg => dvg.Key,
										dvg => dvg.First().GetSecond()
									);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns null when reading fails, so a cached entry can hold null.
	/// </summary>
	public byte[] ReadResultBytes(ExportResult3 result)
	{
		try
		{
			using (var fileStream = result.fqo())
			using (var ms = new MemoryStream())
			{
				fileStream.CopyTo(ms);
				var imageByte = ms.ToArray();
				return imageByte;
			}
		}
		catch (Exception)
		{
			return null;
		}
	}
}
