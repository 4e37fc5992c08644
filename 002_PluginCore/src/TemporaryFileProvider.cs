/*
 * Turns font bytes or a family name into GlyphFont objects for the scan engine. Byte data is
 * written into a new folder under rootPath and loaded from there, and the finalizer later disposes
 * the loaded fonts and deletes those folders' files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class TemporaryFileProvider : ScanEngineBase
{
	protected string rootPath;

	protected List<string> createdDirectories = new List<string>();

	public TemporaryFileProvider(string rootPath)
	{
		this.rootPath = rootPath;
	}

	~TemporaryFileProvider()
	{
		foreach (string key in LoadedSignatures.Keys.ToList())
		{
			GlyphFont font = (GlyphFont)LoadedSignatures[key];
			if (font != null)
			{
				font.Dispose();
			}
			LoadedSignatures[key] = null;
		}

		foreach (string directory in createdDirectories)
		{
			string[] files;
			try
			{
				// A folder that was recorded but never created makes GetFiles throw, so it is
				// skipped.
				files = Directory.GetFiles(directory);
			}
			catch (Exception)
			{
				continue;
			}
			foreach (string file in files)
			{
				try
				{
					File.Delete(file);
					// Directory.Delete succeeds only once the folder is empty, so it fails
					// silently after the earlier files and removes the folder after the last one.
					Directory.Delete(directory);
				}
				catch (Exception)
				{
				}
			}
		}
	}

	public override IIndexedTable LoadSignature(byte[] data, FontFlags flags)
	{
		if (data != null && data.Length != 0)
		{
			try
			{
				Guid id = Guid.NewGuid();
				string directory = Path.Combine(rootPath, id.ToString());
				// The folder is recorded before it is created, so the finalizer still sees it if a
				// later step throws.
				createdDirectories.Add(directory);
				Directory.CreateDirectory(directory);

				string path = Path.Combine(directory, StringResolver.Decode(344106447));
				File.WriteAllBytes(path, data);
				File.SetAttributes(path, FileAttributes.Normal);

				var font = new GlyphFont(new Uri(path), flags);
				// A font that forbids embedding, or any exception while writing or loading, gives
				// null, and the written file stays until finalization.
				if (font.AllowsEmbedding())
				{
					return font;
				}
			}
			catch
			{
			}
		}
		return null;
	}

	public override IIndexedTable CreateSignature(string familyName, bool italic, bool bold)
	{
		var family = new FontFamily(familyName);
		FontStyle style = italic ? FontStyles.Italic : FontStyles.Normal;
		FontWeight weight = bold ? FontWeights.Bold : FontWeights.Normal;
		var typeface = new Typeface(family, style, weight, FontStretches.Normal);

		try
		{
			GlyphTypeface glyphTypeface;
			if (typeface.TryGetGlyphTypeface(out glyphTypeface))
			{
				return new GlyphFont(glyphTypeface);
			}
		}
		catch (Exception)
		{
		}
		return null;
	}

	public override bool IsAvailable()
	{
		return true;
	}
}
