using System;
using System.Collections.Generic;
using System.IO;
internal sealed partial class ModelLoader
{
	public Bounds2D pathIndex;
	public LoadHandler handler;
	public List<ParallelTableBuilder> entries = new List<ParallelTableBuilder>();
	public List<LayerNode> nodeList = new List<LayerNode>();
	public Dictionary<string, DrawingSnapshot> descriptors = new Dictionary<string, DrawingSnapshot>();
	public ModelLoader(FileScanResult scanResult, bool firstFlag, FloatVector3 scale, bool secondFlag, bool thirdFlag, ScanEngineBase engine, NameIndex nameIndex, bool fourthFlag, bool fifthFlag, Action<object> action, Action<object> action1)
	{
		Action<object> action2 = action;
		if (action == null)
		{
			action2 = delegate(object A_0)
			{
			};
		}
		defaultCallback = action2;
		Action<object> action3 = action1;
		if (action1 == null)
		{
			action3 = delegate(object A_0)
			{
			};
		}
		noopCallback = action3;
		Double2 offset;
		ShapeMeshBuilder builder = new ShapeMeshBuilder(scanResult, firstFlag, scale, secondFlag, thirdFlag, engine, nameIndex, fourthFlag, out offset, out handler, fifthFlag);
		pathIndex = new Bounds2D();
		// Both extents are shifted by the same offset that is passed to the table builders and
		// layer nodes, so all coordinates share one frame.
		pathIndex.ExpandToInclude(builder.Extents.Min + offset);
		pathIndex.ExpandToInclude(builder.Extents.Max + offset);
		foreach (EntityBundle bundle in builder.ResultBatches)
		{
			entries.Add(new ParallelTableBuilder(bundle, offset));
		}
		List<KeyValuePair<Glyph, int>> collected = CollectEntries(scanResult);
		foreach (KeyValuePair<string, GlyphShape> pair in nameIndex.GetEntries(collected))
		{
			DrawingSnapshot snapshot = new DrawingSnapshot(pair.Value);
			// Throws if the name index yields the same key twice.
			descriptors.Add(pair.Key, snapshot);
		}
		foreach (LookupTable group in builder.LayerGroups)
		{
			nodeList.Add(new LayerNode(group, descriptors, offset));
		}
	}
	/// <summary>
	/// This constructor only sets descriptors; the path index and handler stay null.
	/// </summary>
	public ModelLoader(Dictionary<string, DrawingSnapshot> dictionary)
	{
		descriptors = dictionary;
	}
	public static void Start(string sourcePath, string outputPath, bool firstFlag, FloatVector3 scale, bool secondFlag, bool scanOptionA, bool scanOptionB, bool scanOptionC, bool scanOptionD, bool scanOptionE, Dictionary<string, string[]> mappings, Action<object> action, Action<object> action1, string label, bool scanOptionF, bool scanOptionG, IImageEncoder encoder)
	{
		FileScanResult scanResult = new FileScanResult(sourcePath, scanOptionA, scanOptionB, scanOptionC, scanOptionD, scanOptionE, mappings, scanOptionF, scanOptionG, DrawingLoader.filetypes.unknown);
		Start(outputPath, scanResult, firstFlag, scale, secondFlag, action, action1, label, encoder);
	}
	protected static void Start(string outputPath, FileScanResult scanResult, bool firstFlag, FloatVector3 scale, bool secondFlag, Action<object> action, Action<object> action1, string label, IImageEncoder encoder)
	{
		ScanEngineBase engine = new FontLoader();
		string message;
		engine.ScanDocuments(scanResult.IndexedItems, scanResult.ItemsByKey, scanResult.FileTypes, out message);
		NameIndex nameIndex = new NameIndex(engine, scanResult.IndexedItems, scanResult.Files);
		PackageWriter2 writer = new PackageWriter2(new ModelLoader(scanResult, firstFlag, scale, secondFlag, false, engine, nameIndex, false, false, action, action1), encoder, null, null, null);
		writer.SavePackage(true, outputPath, string.Empty);
	}
	public static void StartFile(string sourcePath, string outputPath, string fontFilePath, IImageEncoder encoder, Action<object> action, Action<object> action1)
	{
		// Files with attachments, with labels the font file cannot resolve, or with images other
		// than JPG or PNG are rejected before any conversion starts.
		FileScanResult scanResult = new FileScanResult(sourcePath, false, false, false, false, true, new Dictionary<string, string[]>(), false, false, DrawingLoader.filetypes.unknown);
		if (HasUnsupportedItem(scanResult.Items))
		{
			throw new Exception(StringResolver.Decode(344105166));
		}
		if (!ValidateAgainstFile(scanResult.IndexedItems, fontFilePath))
		{
			throw new Exception(StringResolver.Decode(344108819));
		}
		HashSet<ImageFormat> allowedFormats = new HashSet<ImageFormat> { ImageFormat.Jpg, ImageFormat.Png };
		if (!AllTypesAllowed(scanResult.Items, allowedFormats))
		{
			throw new Exception(StringResolver.Decode(344108807));
		}
		// Uses unit scale, with the second flag set.
		Start(outputPath, scanResult, false, new FloatVector3(1f, 1f, 1f), true, action, action1, null, encoder);
	}
	protected static bool HasUnsupportedItem(List<SheetElement> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] is FileAttachment)
			{
				return true;
			}
		}
		return false;
	}
	protected List<KeyValuePair<Glyph, int>> CollectEntries(FileScanResult scanResult)
	{
		List<KeyValuePair<Glyph, int>> result = new List<KeyValuePair<Glyph, int>>();
		foreach (KeyValuePair<Glyph, int> pair in scanResult.IndexedItems)
		{
			Glyph glyph = pair.Key;
			if (scanResult.Files != null)
			{
				// When Files is present, glyphs with a negative depth or an excluded file are
				// skipped. Every glyph that is kept gets a value of 0.
				if (glyph.Depth < 0 || scanResult.Files[glyph.Depth].IsExcluded)
				{
					continue;
				}
			}
			result.Add(new KeyValuePair<Glyph, int>(glyph, 0));
		}
		return result;
	}
	protected static bool ValidateAgainstFile(List<KeyValuePair<Glyph, int>> items, string fontFilePath)
	{
		FontLoader loader = new FontLoader();
		byte[] fontData = File.ReadAllBytes(fontFilePath);
		for (int i = 0; i < items.Count; i++)
		{
			Glyph glyph = items[i].Key;
			FontFlags flags = FontFlags.None;
			if (glyph.IsLocked)
			{
				flags |= FontFlags.Locked;
			}
			if (glyph.IsHidden)
			{
				flags |= FontFlags.Hidden;
			}
			// The font data is loaded again for each glyph, because the flags depend on that
			// glyph's locked and hidden state.
			IIndexedTable table = loader.LoadSignature(fontData, flags);
			string resolved = string.Empty;
			// Stops at the first label that does not resolve; an empty list passes.
			if (!table.TryResolve(glyph.Label, out resolved))
			{
				return false;
			}
		}
		return true;
	}
	protected static bool AllTypesAllowed(List<SheetElement> items, HashSet<ImageFormat> allowedFormats)
	{
		for (int i = 0; i < items.Count; i++)
		{
			MapRegion region = items[i] as MapRegion;
			// Only map regions that carry image data are checked, so regions without images pass.
			byte[] imageData = region != null ? region.ImageData : null;
			if (imageData != null)
			{
				ImageFormat format = SignatureDetector.DetectFileType(region.ImageData);
				if (!allowedFormats.Contains(format))
				{
					return false;
				}
			}
		}
		return true;
	}
}
