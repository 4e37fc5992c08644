/*
 * Lays out multi-line glyph text and groups the placed glyphs into render batches.
 * BuildRenderBatches walks every glyph, places each character code with a transform built from
 * line stacking, alignment and per-code advance, and feeds anchors to shared PathBuilders until
 * FlushBatch seals a LookupTable. A separate per-glyph path runs LoadGlyphs, then
 * BuildGlyphPositions, then BuildGlyphQuads, reusing the same layout math to produce outline
 * rectangles. BuildStyleKey and BuildGlyphKey produce the string keys that select tables and
 * shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GlyphBatcher
{
	/// <summary>
	/// Holds the state of the batch being filled; KeyIndices and PendingBatchKeys are handed to
	/// every AddEntry call and are reset together when a batch is sealed.
	/// </summary>
	private sealed class BatchBuilder
	{
		public Dictionary<string, PathBuilder> GlyphInstances;

		public List<RotatedPoint> PendingBatchKeys;

		public List<LookupTable> Batches;

		public Dictionary<RotatedPoint, uint> KeyIndices;

		internal void FlushBatch()
		{
			// The new LookupTable keeps references to the current instance dictionary and key
			// list, so those two are replaced with new objects rather than cleared; KeyIndices is
			// not passed in and can be cleared in place.
			Batches.Add(new LookupTable(GlyphInstances, PendingBatchKeys));
			GlyphInstances = new Dictionary<string, PathBuilder>();
			KeyIndices.Clear();
			PendingBatchKeys = new List<RotatedPoint>();
		}
	}

	internal static List<LookupTable> BuildRenderBatches(List<KeyValuePair<Glyph, int>> glyphs, Dictionary<Glyph, List<List<uint>>> lines, List<int> styleLimits, bool monochrome, FloatVector3 background, bool darkMode, Func<int, FloatVector3, bool, uint> resolveColor, Dictionary<string, IIndexedTable> tables, Dictionary<string, GlyphShape> shapes, Double2 origin, out Bounds2D bounds)
	{
		BatchBuilder builder = new BatchBuilder();
		builder.KeyIndices = new Dictionary<RotatedPoint, uint>();
		builder.PendingBatchKeys = new List<RotatedPoint>();
		builder.GlyphInstances = new Dictionary<string, PathBuilder>();
		builder.Batches = new List<LookupTable>();
		Action add = builder.FlushBatch;
		int styleIndex = 0;
		bounds = new Bounds2D();
		// Glyphs are visited from last to first, and styleIndex is never reset, so it only moves
		// forward across that order.
		for (int glyphIndex = glyphs.Count - 1; glyphIndex >= 0; glyphIndex--)
		{
			KeyValuePair<Glyph, int> keyValuePair = glyphs[glyphIndex];
			Glyph glyph = keyValuePair.Key;
			if (!lines.TryGetValue(glyph, out var glyphLines))
			{
				continue;
			}
			// Checked once per glyph before its codes are added, so a single glyph with many codes
			// can push the pending count past 65535 before the next flush.
			if (builder.PendingBatchKeys.Count >= 65535)
			{
				add();
			}
			// Advances to the first style limit the glyph's value reaches, stopping at the last
			// limit; e.g. limits [10, 5, 0] and value 7 give styleIndex 1.
			while (styleIndex < styleLimits.Count - 1)
			{
				keyValuePair = glyphs[glyphIndex];
				if (keyValuePair.Value >= styleLimits[styleIndex])
				{
					break;
				}
				styleIndex++;
			}
			// Monochrome output or an Order of 0 gives opaque black; otherwise the callback
			// chooses the color.
			uint color = (!monochrome && glyph.Order != 0) ? resolveColor(glyph.Order, background, darkMode) : 0xFF000000u;
			float size = glyph.Size * 1.15f;
			string styleKey = BuildStyleKey(glyph);
			// The Dictionary indexer throws if no table exists for this style key.
			IIndexedTable table = tables[styleKey];
			for (int i = 0; i < glyphLines.Count; i++)
			{
				List<uint> codes = glyphLines[i];
				Bounds2D lineBounds = MeasureLine(table, codes, glyph.Scale);
				AngleMath m = AngleMath.Translate(0.0, -((double)i - (double)glyphLines.Count * 0.5 + 0.5) * (double)table.GetTotal(), 0.0) * AngleMath.Rotate(glyph.Rotation) * AngleMath.Scale(size, size, size);
				switch (glyph.Kind)
				{
				case Glyph.GlyphKind.Center:
					// Center shifts by half the measured line width and Right by the full width;
					// any other kind keeps the line starting at zero.
					m = AngleMath.Translate((0.0 - lineBounds.Size().X) / 2.0, 0.0, 0.0) * m;
					break;
				case Glyph.GlyphKind.Right:
					m = AngleMath.Translate(0.0 - lineBounds.Size().X, 0.0, 0.0) * m;
					break;
				}
				double advanceX = 0.0;
				double advanceY = 0.0;
				for (int j = 0; j < codes.Count; j++)
				{
					uint code = codes[j];
					string glyphKey = BuildGlyphKey(code, glyph);
					// Applies the advance computed from the previous code, so the first code sits
					// at the line start; the last code's advance is never needed.
					m = AngleMath.Translate(advanceX, advanceY, 0.0) * m;
					if (j + 1 < codes.Count)
					{
						advanceX = (double)glyph.Scale * (double)table.GetValue(code);
						advanceY = (double)glyph.Offset * (double)table.GetValue(code);
					}
					if (!builder.GlyphInstances.TryGetValue(glyphKey, out var path))
					{
						if (!shapes.TryGetValue(glyphKey, out var shape))
						{
							// The transform has already been advanced, so a code with no shape
							// still leaves its gap in the line.
							continue;
						}
						path = new PathBuilder(shape);
						builder.GlyphInstances[glyphKey] = path;
					}
					Vector3D corner = m.Transform(new Vector3D(path.Model.Outline.Min.X, path.Model.Outline.Min.Y, 0.0));
					// Bounds collect all four transformed outline corners plus the glyph position,
					// across every batch rather than per batch.
					bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
					corner = m.Transform(new Vector3D(path.Model.Outline.Max.X, path.Model.Outline.Max.Y, 0.0));
					bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
					corner = m.Transform(new Vector3D(path.Model.Outline.Min.X, path.Model.Outline.Max.Y, 0.0));
					bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
					corner = m.Transform(new Vector3D(path.Model.Outline.Max.X, path.Model.Outline.Min.Y, 0.0));
					bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
					Vector3D anchor = m.Transform(new Vector3D(path.Model.Outline.Min.X, path.Model.Outline.Min.Y, 0.0));
					RotatedPoint pointKey = new RotatedPoint((uint)styleIndex, color, size, glyph.Rotation, false);
					// The stored point is relative to origin and narrowed to float.
					builder.GlyphInstances[glyphKey].AddEntry(new Float2((float)(glyph.Position.X + anchor.X - origin.X), (float)(glyph.Position.Y + anchor.Y - origin.Y)), pointKey, builder.KeyIndices, builder.PendingBatchKeys);
				}
			}
		}
		// A final batch is sealed only if it has keys, so input with no placeable codes yields an
		// empty list.
		if (builder.PendingBatchKeys.Count > 0)
		{
			add();
		}
		return builder.Batches;
	}

	/// <summary>
	/// Turns the anchors from BuildGlyphPositions into rectangle outlines, eight points per
	/// instance as four segment pairs; every key in positions needs a path, which LoadGlyphs
	/// supplies for the same glyph and index.
	/// </summary>
	internal static List<Double2> BuildGlyphQuads(Dictionary<string, PathBuilder> paths, Dictionary<string, List<Vector3D>> positions, Glyph glyph)
	{
		List<Double2> points = new List<Double2>();
		float size = glyph.Size * 1.15f;
		AngleMath m = AngleMath.Rotate(glyph.Rotation) * AngleMath.Scale(size, size, size);
		foreach (KeyValuePair<string, List<Vector3D>> entry in positions)
		{
			if (!paths.TryGetValue(entry.Key, out var path))
			{
				throw new Exception(StringResolver.Decode(344107539));
			}
			foreach (Vector3D storedAnchor in entry.Value)
			{
				Vector3D corner = m.Transform(new Vector3D(path.Model.Outline.Min.X, path.Model.Outline.Min.Y, 0.0));
				Double2 bottomLeft = corner.XY;
				corner = m.Transform(new Vector3D(path.Model.Outline.Max.X, path.Model.Outline.Min.Y, 0.0));
				Double2 bottomRight = corner.XY;
				// The top edge is raised by the model's Depth, so the rectangle can be taller than
				// the outline.
				corner = m.Transform(new Vector3D(path.Model.Outline.Min.X, path.Model.Outline.Max.Y + path.Model.Depth, 0.0));
				Double2 topLeft = corner.XY;
				corner = m.Transform(new Vector3D(path.Model.Outline.Max.X, path.Model.Outline.Max.Y + path.Model.Depth, 0.0));
				Double2 topRight = corner.XY;
				Vector3D anchor = m.Transform(new Vector3D(path.Model.Outline.Min.X, path.Model.Outline.Min.Y, 0.0));
				// Moves the rectangle, built at the untranslated anchor, onto the stored anchor;
				// glyph.Position is added separately because stored anchors exclude it.
				Vector3D offset = storedAnchor - anchor;
				bottomLeft = glyph.Position + offset.XY + bottomLeft;
				bottomRight = glyph.Position + offset.XY + bottomRight;
				topLeft = glyph.Position + offset.XY + topLeft;
				topRight = glyph.Position + offset.XY + topRight;
				points.Add(bottomLeft);
				points.Add(bottomRight);
				points.Add(bottomRight);
				points.Add(topRight);
				points.Add(topRight);
				points.Add(topLeft);
				points.Add(topLeft);
				points.Add(bottomLeft);
			}
		}
		return points;
	}

	/// <summary>
	/// Adds a PathBuilder for each code key that has a shape in the index; keys already present are
	/// kept and keys without a shape are skipped.
	/// </summary>
	internal static void LoadGlyphs(Dictionary<string, PathBuilder> paths, Glyph glyph, NameIndex index)
	{
		if (!index.Offsets.TryGetValue(glyph, out var glyphLines))
		{
			return;
		}
		foreach (List<uint> line in glyphLines)
		{
			foreach (uint code in line)
			{
				string glyphKey = BuildGlyphKey(code, glyph);
				if (!paths.ContainsKey(glyphKey) && index.Entries.TryGetValue(glyphKey, out var shape))
				{
					paths[glyphKey] = new PathBuilder(shape);
				}
			}
		}
	}

	/// <summary>
	/// Repeats the layout of BuildRenderBatches for a single glyph and returns its transformed
	/// outline-minimum anchors grouped by glyph key; an unknown glyph gives an empty map and empty
	/// bounds.
	/// </summary>
	internal static Dictionary<string, List<Vector3D>> BuildGlyphPositions(Glyph glyph, Dictionary<string, IIndexedTable> tables, NameIndex index, out Bounds2D bounds)
	{
		Dictionary<string, List<Vector3D>> positions = new Dictionary<string, List<Vector3D>>();
		bounds = new Bounds2D();
		if (!index.Offsets.TryGetValue(glyph, out var glyphLines))
		{
			return positions;
		}
		float size = glyph.Size * 1.15f;
		string styleKey = BuildStyleKey(glyph);
		IIndexedTable table = tables[styleKey];
		for (int i = 0; i < glyphLines.Count; i++)
		{
			List<uint> codes = glyphLines[i];
			Bounds2D lineBounds = MeasureLine(table, codes, glyph.Scale);
			AngleMath m = AngleMath.Translate(0.0, -((double)i - (double)glyphLines.Count * 0.5 + 0.5) * (double)table.GetTotal(), 0.0) * AngleMath.Rotate(glyph.Rotation) * AngleMath.Scale(size, size, size);
			switch (glyph.Kind)
			{
			case Glyph.GlyphKind.Center:
				m = AngleMath.Translate((0.0 - lineBounds.Size().X) / 2.0, 0.0, 0.0) * m;
				break;
			case Glyph.GlyphKind.Right:
				m = AngleMath.Translate(0.0 - lineBounds.Size().X, 0.0, 0.0) * m;
				break;
			}
			double advanceX = 0.0;
			double advanceY = 0.0;
			for (int j = 0; j < codes.Count; j++)
			{
				uint code = codes[j];
				string glyphKey = BuildGlyphKey(code, glyph);
				m = AngleMath.Translate(advanceX, advanceY, 0.0) * m;
				if (j + 1 < codes.Count)
				{
					advanceX = (double)glyph.Scale * (double)table.GetValue(code);
					advanceY = (double)glyph.Offset * (double)table.GetValue(code);
				}
				if (!index.Entries.TryGetValue(glyphKey, out var shape))
				{
					continue;
				}
				Vector3D corner = m.Transform(new Vector3D(shape.Outline.Min.X, shape.Outline.Min.Y, 0.0));
				bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
				corner = m.Transform(new Vector3D(shape.Outline.Max.X, shape.Outline.Max.Y, 0.0));
				bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
				corner = m.Transform(new Vector3D(shape.Outline.Min.X, shape.Outline.Max.Y, 0.0));
				bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
				corner = m.Transform(new Vector3D(shape.Outline.Max.X, shape.Outline.Min.Y, 0.0));
				bounds.ExpandToInclude(corner.X + glyph.Position.X, corner.Y + glyph.Position.Y);
				Vector3D anchor = m.Transform(new Vector3D(shape.Outline.Min.X, shape.Outline.Min.Y, 0.0));
				if (!positions.TryGetValue(glyphKey, out var anchors))
				{
					anchors = new List<Vector3D>();
					positions[glyphKey] = anchors;
				}
				anchors.Add(anchor);
			}
		}
		return positions;
	}

	/// <summary>
	/// Selects the advance table from Note plus the hidden and locked flags.
	/// </summary>
	public static string BuildStyleKey(Glyph glyph)
	{
		string result = glyph.Note + StringResolver.Decode(344107534) + (glyph.IsHidden ? StringResolver.Decode(344066074) : StringResolver.Decode(344084849));
		return result + (glyph.IsLocked ? StringResolver.Decode(344066074) : StringResolver.Decode(344084849));
	}

	/// <summary>
	/// Includes every field that changes the shape (Scale, Offset, Spacing, reversal); Size,
	/// Rotation and Position are left out because the transform applies them.
	/// </summary>
	internal static string BuildGlyphKey(uint code, Glyph glyph)
	{
		string text = code + StringResolver.Decode(344107534) + glyph.Note + (glyph.IsHidden ? StringResolver.Decode(344066074) : StringResolver.Decode(344084849)) + (glyph.IsLocked ? StringResolver.Decode(344066074) : StringResolver.Decode(344084849));
		return text + StringResolver.Decode(344107534) + glyph.Scale + StringResolver.Decode(344107534) + glyph.Offset + StringResolver.Decode(344107534) + glyph.Spacing + StringResolver.Decode(344107534) + (glyph.IsReversed ? StringResolver.Decode(344066074) : StringResolver.Decode(344084849));
	}

	/// <summary>
	/// Measures a line's extent from table nodes, scaling only X and ignoring Offset; the result
	/// drives Center and Right alignment.
	/// </summary>
	private static Bounds2D MeasureLine(IIndexedTable table, List<uint> codes, double scale)
	{
		Bounds2D bounds = new Bounds2D();
		double advance = 0.0;
		AngleMath m = AngleMath.Identity();
		for (int i = 0; i < codes.Count; i++)
		{
			uint code = codes[i];
			m = AngleMath.Translate(new Vector3D(advance, 0.0, 0.0)) * m;
			if (i + 1 < codes.Count)
			{
				// The advance is narrowed to float before use.
				advance = (float)(scale * (double)table.GetValue(code));
			}
			Bounds2D node = table.GetNode(code);
			Vector3D min = m.Transform(new Vector3D(scale * node.Min.X, node.Min.Y, 0.0));
			Vector3D max = m.Transform(new Vector3D(scale * node.Max.X, node.Max.Y, 0.0));
			bounds.ExpandToInclude(min.X, min.Y);
			bounds.ExpandToInclude(max.X, max.Y);
		}
		return bounds;
	}
}
