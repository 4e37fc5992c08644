using System.Collections.Generic;

public sealed class NameIndex
{
	public Dictionary<string, GlyphShape> Entries;

	public Dictionary<Glyph, List<List<uint>>> Offsets;

	public NameIndex(ScanEngineBase selectedJobData, List<DrawingLoader.Page> attributes)
	{
		this.Entries = new Dictionary<string, GlyphShape>();
		this.Offsets = new Dictionary<Glyph, List<List<uint>>>();
		foreach (DrawingLoader.Page page in attributes)
		{
			this.AddEntries(selectedJobData, page.LabelIndices, page.PageLinks);
		}
	}

	/// <summary>
	/// Builds the index from one label list and its own links; the links list is indexed by each
	/// label's Depth, so it must cover every non-negative Depth.
	/// </summary>
	public NameIndex(ScanEngineBase selectedJobData, List<KeyValuePair<Glyph, int>> references, List<DrawingLoader.PageLink> materialsData)
	{
		this.Entries = new Dictionary<string, GlyphShape>();
		this.Offsets = new Dictionary<Glyph, List<List<uint>>>();
		this.AddEntries(selectedJobData, references, materialsData);
	}

	/// <summary>
	/// Offsets for every label must be collected before the loop below, which reads Offsets[key]
	/// and the character lists directly.
	/// </summary>
	private void AddEntries(ScanEngineBase engine, List<KeyValuePair<Glyph, int>> labels, List<DrawingLoader.PageLink> links)
	{
		Dictionary<Glyph, List<List<char>>> dictionary;
		this.CollectCodes(engine, labels, links, out dictionary);
		using (List<KeyValuePair<Glyph, int>>.Enumerator enumerator = labels.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Glyph key = enumerator.Current.Key;
				// Keep this filter identical to CollectCodes: any label passing here but skipped
				// there throws KeyNotFoundException on Offsets[key].
				if (!(key.Label == string.Empty) && key.Depth >= 0 && !links[key.Depth].IsEnabled)
				{
					List<List<uint>> list = this.Offsets[key];
					List<List<char>> list2 = dictionary[key];
					string text = GlyphBatcher.BuildStyleKey(key);
					IIndexedTable component = engine.ResultCache[text];
					for (int i = 0; i < list.Count; i++)
					{
						for (int j = 0; j < list[i].Count; j++)
						{
							uint dbNameCombination = list[i][j];
							string text2 = GlyphBatcher.BuildGlyphKey(dbNameCombination, key);
							GlyphShape shape;
							// Glyph keys are shared across labels with the same style, so each
							// shape is built only once.
							if (!this.Entries.TryGetValue(text2, out shape))
							{
								shape = new GlyphShape(component, text2, list2[i][j], dbNameCombination, key, true);
								// Shapes with fewer than three points, or with fewer than three
								// indices, are never stored; GetEntries and Prune quietly skip
								// their keys.
								if (shape.IsEmpty || (shape.Points.Length >= 3 && (shape.Indices == null || shape.Indices.Length >= 3)))
								{
									this.Entries.Add(text2, shape);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills Offsets and the parallel character lists line by line; both lists keep the same shape
	/// so index [i][j] pairs a code with its character.
	/// </summary>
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
					string key2 = GlyphBatcher.BuildStyleKey(key);
					IIndexedTable component = engine.ResultCache[key2];
					string[] array = key.Label.Split(new char[]
					{
						'\n'
					});
					List<List<uint>> list = new List<List<uint>>();
					List<List<char>> list2 = new List<List<char>>();
					// Dictionary.Add throws if the same label key appears twice in the list.
					this.Offsets.Add(key, list);
					characters.Add(key, list2);
					for (int i = 0; i < array.Length; i++)
					{
						List<uint> list3 = new List<uint>();
						List<char> list4 = new List<char>();
						list.Add(list3);
						list2.Add(list4);
						string text = array[i];
						if (engine.ResultIsAlert[key2])
						{
							// For alert styles the codes come from ChannelIds, one per channel,
							// and the character at the same position; a line shorter than
							// ChannelIds throws IndexOutOfRangeException.
							for (int j = 0; j < key.ChannelIds.Count; j++)
							{
								list4.Add(text[j]);
								uint num = (uint)key.ChannelIds[j];
								list3.Add(num);
							}
						}
						else
						{
							for (int k = 0; k < text.Length; k++)
							{
								char c = text[k];
								uint num2 = component.GetIndex(c);
								// Whitespace with no code is dropped, so a line of "a b" with code
								// 0 for the space yields two entries, not three.
								if (num2 != 0U || !char.IsWhiteSpace(c))
								{
									list4.Add(c);
									list3.Add(num2);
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
		Dictionary<string, GlyphShape> dictionary = new Dictionary<string, GlyphShape>();
		foreach (KeyValuePair<Glyph, int> keyValuePair in labels)
		{
			Glyph key = keyValuePair.Key;
			if (key.Label == string.Empty)
			{
				continue;
			}
			List<List<uint>> list = this.Offsets[key];
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < list[i].Count; j++)
				{
					string key2 = GlyphBatcher.BuildGlyphKey(list[i][j], key);
					if (this.Entries.ContainsKey(key2))
					{
						dictionary[key2] = this.Entries[key2];
					}
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Keeps only the labels and shapes still referenced; empty labels are skipped here, and any
	/// other label not in Offsets throws.
	/// </summary>
	public void Prune(List<KeyValuePair<Glyph, int>> labels)
	{
		Dictionary<string, GlyphShape> dictionary = new Dictionary<string, GlyphShape>();
		Dictionary<Glyph, List<List<uint>>> offsets = new Dictionary<Glyph, List<List<uint>>>();
		foreach (KeyValuePair<Glyph, int> keyValuePair in labels)
		{
			Glyph key = keyValuePair.Key;
			if (!(key.Label == string.Empty))
			{
				List<List<uint>> list = this.Offsets[key];
				offsets[key] = list;
				for (int i = 0; i < list.Count; i++)
				{
					for (int j = 0; j < list[i].Count; j++)
					{
						string key2 = GlyphBatcher.BuildGlyphKey(list[i][j], key);
						GlyphShape shape;
						if (this.Entries.TryGetValue(key2, out shape))
						{
							dictionary[key2] = shape;
						}
					}
				}
			}
		}
		// Both maps are swapped together so Offsets and Entries stay in step.
		this.Entries = dictionary;
		this.Offsets = offsets;
	}
}
