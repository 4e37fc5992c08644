/*
 * Caches one GlyphShape per glyph key for the characters of text labels. CollectCodes splits each
 * qualifying label on '\n' and fills Offsets with per-line codes. AddEntries then builds shapes
 * from each label's style table and keeps acceptable ones in Entries, where labels sharing a glyph
 * key share one shape. GetEntries reads the shapes a set of labels uses, and Prune shrinks both
 * dictionaries to those labels.
 */
using System.Collections.Generic;

public sealed class NameIndex
{
	/// <summary>
	/// Keyed by GlyphBatcher.BuildGlyphKey, and holds only shapes that passed the size check in
	/// AddEntries.
	/// </summary>
	public Dictionary<string, GlyphShape> Entries;

	public Dictionary<Glyph, List<List<uint>>> Offsets;

	/// <summary>
	/// Labels from every page go into the same dictionaries, so a Glyph on two pages makes
	/// Offsets.Add throw.
	/// </summary>
	public NameIndex(ScanEngineBase selectedJobData, List<DrawingLoader.Page> attributes)
	{
		this.Entries = new Dictionary<string, GlyphShape>();
		this.Offsets = new Dictionary<Glyph, List<List<uint>>>();
		foreach (DrawingLoader.Page page in attributes)
		{
			this.AddEntries(selectedJobData, page.LabelIndices, page.PageLinks);
		}
	}

	public NameIndex(ScanEngineBase selectedJobData, List<KeyValuePair<Glyph, int>> references, List<DrawingLoader.PageLink> materialsData)
	{
		this.Entries = new Dictionary<string, GlyphShape>();
		this.Offsets = new Dictionary<Glyph, List<List<uint>>>();
		this.AddEntries(selectedJobData, references, materialsData);
	}

	private void AddEntries(ScanEngineBase engine, List<KeyValuePair<Glyph, int>> labels, List<DrawingLoader.PageLink> links)
	{
		Dictionary<Glyph, List<List<char>>> characters;
		// Must run first, because it creates the Offsets entries and character lists that the loop
		// below indexes by the same key.
		this.CollectCodes(engine, labels, links, out characters);
		using (List<KeyValuePair<Glyph, int>>.Enumerator enumerator = labels.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Glyph key = enumerator.Current.Key;
				// Same filter as CollectCodes: a non-empty label, a non-negative Depth used as an
				// index into links, and that link not enabled.
				if (!(key.Label == string.Empty) && key.Depth >= 0 && !links[key.Depth].IsEnabled)
				{
					List<List<uint>> codeLines = this.Offsets[key];
					List<List<char>> charLines = characters[key];
					string styleKey = GlyphBatcher.BuildStyleKey(key);
					IIndexedTable table = engine.ResultCache[styleKey];
					for (int i = 0; i < codeLines.Count; i++)
					{
						for (int j = 0; j < codeLines[i].Count; j++)
						{
							uint code = codeLines[i][j];
							string glyphKey = GlyphBatcher.BuildGlyphKey(code, key);
							GlyphShape shape;
							// The first accepted shape for a key is kept, and a rejected one is
							// rebuilt and rechecked when the key recurs.
							if (!this.Entries.TryGetValue(glyphKey, out shape))
							{
								shape = new GlyphShape(table, glyphKey, charLines[i][j], code, key, true);
								// Keeps empty shapes, or those with at least three points and null
								// or at least three Indices, so a non-empty two-point shape is
								// dropped.
								if (shape.IsEmpty || (shape.Points.Length >= 3 && (shape.Indices == null || shape.Indices.Length >= 3)))
								{
									this.Entries.Add(glyphKey, shape);
								}
							}
						}
					}
				}
			}
		}
	}

	private void CollectCodes(ScanEngineBase engine, List<KeyValuePair<Glyph, int>> labels, List<DrawingLoader.PageLink> links, out Dictionary<Glyph, List<List<char>>> characters)
	{
		characters = new Dictionary<Glyph, List<List<char>>>();
		foreach (KeyValuePair<Glyph, int> keyValuePair in labels)
		{
			Glyph key = keyValuePair.Key;
			if (!(key.Label == string.Empty))
			{
				if (key.Depth >= 0 && !links[key.Depth].IsEnabled)
				{
					string styleKey = GlyphBatcher.BuildStyleKey(key);
					IIndexedTable table = engine.ResultCache[styleKey];
					string[] lines = key.Label.Split(new char[]
					{
						'\n'
					});
					List<List<uint>> codeLines = new List<List<uint>>();
					List<List<char>> charLines = new List<List<char>>();
					this.Offsets.Add(key, codeLines);
					characters.Add(key, charLines);
					for (int i = 0; i < lines.Length; i++)
					{
						List<uint> lineCodes = new List<uint>();
						List<char> lineChars = new List<char>();
						codeLines.Add(lineCodes);
						charLines.Add(lineChars);
						string line = lines[i];
						// In alert mode each line takes its first ChannelIds.Count characters,
						// paired with the channel ids as codes, so every line must be at least
						// that long.
						if (engine.ResultIsAlert[styleKey])
						{
							for (int j = 0; j < key.ChannelIds.Count; j++)
							{
								lineChars.Add(line[j]);
								uint code = (uint)key.ChannelIds[j];
								lineCodes.Add(code);
							}
						}
						else
						{
							for (int k = 0; k < line.Length; k++)
							{
								char c = line[k];
								uint code = table.GetIndex(c);
								// Only whitespace with code 0 is dropped, so a space mapped to 5
								// or a letter mapped to 0 is kept.
								if (code != 0U || !char.IsWhiteSpace(c))
								{
									lineChars.Add(c);
									lineCodes.Add(code);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the stored shapes used by the given labels; empty labels are skipped, and every
	/// other label must already be in Offsets.
	/// </summary>
	public Dictionary<string, GlyphShape> GetEntries(List<KeyValuePair<Glyph, int>> labels)
	{
		Dictionary<string, GlyphShape> entries = new Dictionary<string, GlyphShape>();
		foreach (KeyValuePair<Glyph, int> keyValuePair in labels)
		{
			Glyph key = keyValuePair.Key;
			if (key.Label == string.Empty)
			{
				continue;
			}
			List<List<uint>> codeLines = this.Offsets[key];
			for (int i = 0; i < codeLines.Count; i++)
			{
				for (int j = 0; j < codeLines[i].Count; j++)
				{
					string glyphKey = GlyphBatcher.BuildGlyphKey(codeLines[i][j], key);
					if (this.Entries.ContainsKey(glyphKey))
					{
						entries[glyphKey] = this.Entries[glyphKey];
					}
				}
			}
		}
		return entries;
	}

	public void Prune(List<KeyValuePair<Glyph, int>> labels)
	{
		Dictionary<string, GlyphShape> entries = new Dictionary<string, GlyphShape>();
		Dictionary<Glyph, List<List<uint>>> offsets = new Dictionary<Glyph, List<List<uint>>>();
		foreach (KeyValuePair<Glyph, int> keyValuePair in labels)
		{
			Glyph key = keyValuePair.Key;
			if (!(key.Label == string.Empty))
			{
				List<List<uint>> codeLines = this.Offsets[key];
				offsets[key] = codeLines;
				for (int i = 0; i < codeLines.Count; i++)
				{
					for (int j = 0; j < codeLines[i].Count; j++)
					{
						string glyphKey = GlyphBatcher.BuildGlyphKey(codeLines[i][j], key);
						GlyphShape shape;
						if (this.Entries.TryGetValue(glyphKey, out shape))
						{
							entries[glyphKey] = shape;
						}
					}
				}
			}
		}
		// Anything the given labels don't reach is dropped, but a glyph key shared with a removed
		// label survives while a kept label still uses it.
		this.Entries = entries;
		this.Offsets = offsets;
	}
}
