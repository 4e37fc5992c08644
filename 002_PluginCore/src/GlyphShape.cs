using System.Collections.Generic;

/// <summary>
/// Builds the outline geometry of one character. It reads the character's contours from an indexed
/// table, simplifies them until no edges cross, and applies scale, spacing and offset. It then
/// stores an index list back in the table under the same key. The bounding box covers the points
/// and the table's horizontal extent, and Depth records how far the table's extent rises above that
/// box.
/// </summary>
public sealed class GlyphShape
{
	internal GlyphShape(IIndexedTable indexedTable, string text, char outlinesType, Glyph setting, bool appendInfos)
	{
		// This constructor looks the key up from the character, while the other one takes a
		// precomputed key.
		uint hashkCode = indexedTable.GetIndex(outlinesType);
		this.Init(indexedTable, text, outlinesType, hashkCode, setting, appendInfos);
	}

	internal GlyphShape(IIndexedTable indexedTable, string text, char outlinesType, uint hashkCode, Glyph setting, bool appendInfos)
	{
		this.Init(indexedTable, text, outlinesType, hashkCode, setting, appendInfos);
		return;
	}

	/// <summary>
	/// Tests edge pairs, comparing each contour with itself and with every later contour, and
	/// reports whether any two edges cross; the modulo closes each contour back to its first point.
	/// </summary>
	private bool IntersectWithOutlines(List<List<Double2>> outline)
	{
		for (int i = 0; i < outline.Count; i++)
		{
			for (int j = i; j < outline.Count; j++)
			{
				for (int k = 0; k < outline[i].Count; k++)
				{
					for (int l = 0; l < outline[j].Count; l++)
					{
						int otherIndex = l;
						if (i == j)
						{
							// Within one contour, starting two edges ahead skips the edge itself
							// and its neighbour, which share an endpoint. Example: with 6 points
							// and k = 1, l = 0 gives edge 3, and the loop stops once otherIndex
							// reaches 5, so edges 3 and 4 are tested.
							otherIndex = k + l + 2;
							if (otherIndex >= outline[j].Count - 1)
							{
								break;
							}
						}
						if (PolygonGeometry.SegmentsCross(outline[i][k], outline[i][(k + 1) % outline[i].Count], outline[j][otherIndex], outline[j][(otherIndex + 1) % outline[j].Count]))
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	private void Init(IIndexedTable indexedTable, string text, char outlinesType, uint hashkCode, Glyph setting, bool appendInfos)
	{
		this.Character = outlinesType;
		this.FaceName = text;
		double scale = setting.Scale;
		List<Double2> wallOutlineWithDivision = new List<Double2>();
		List<List<Double2>> outline = null;
		// Reversed settings skip loading the contours, so Points stays empty and IsEmpty ends up
		// true.
		if (!setting.IsReversed)
		{
			try
			{
				outline = indexedTable.GetRows(hashkCode);
				// Each pass reduces the polygon set and re-tests, repeating until no edges cross.
				while (this.IntersectWithOutlines(outline))
				{
					PolygonSet polygonSet = new PolygonSet(outline);
					outline = polygonSet.Reduce(8).ToNestedLists();
				}
				for (int i = 0; i < outline.Count; i++)
				{
					for (int j = 0; j < outline[i].Count; j++)
					{
						// x becomes x·Scale + y·Spacing and y becomes y + x·Scale·Offset; for
						// example, Scale 2, Spacing 0.5 and Offset 0.1 map (1, 4) to (4, 4.2).
						outline[i][j] = new Double2(outline[i][j].X * setting.Scale + outline[i][j].Y * setting.Spacing, outline[i][j].Y + outline[i][j].X * setting.Scale * setting.Offset);
					}
				}
			}
			catch
			{
				// The callback is notified before the exception is rethrown unchanged.
				ModelLoader.defaultCallback.Invoke(StringResolver.Decode(344107998));
				throw;
			}
			foreach (List<Double2> contour in outline)
			{
				foreach (Double2 point in contour)
				{
					wallOutlineWithDivision.Add(point);
				}
			}
			Double2[] points = wallOutlineWithDivision.ToArray();
			// The indices come from the transformed contours and the table header, and they are
			// written back under the same key.
			int[] indices = PointIndexer.ToIndices(outline, indexedTable.ReadHeader());
			indexedTable.SetValues(hashkCode, indices);
			// With appendInfos, the shared point array and its index list are both kept; otherwise
			// the points are expanded to one entry per index, so indices [0,1,2,0,2,3] give six
			// points.
			if (appendInfos)
			{
				this.Points = points;
				this.Indices = indices;
			}
			else
			{
				this.Points = new Double2[indices.Length];
				for (int k = 0; k < indices.Length; k++)
				{
					this.Points[k] = points[indices[k]];
				}
			}
		}
		Bounds2D dimensionInfos = indexedTable.GetNode(hashkCode);
		for (int l = 0; l < wallOutlineWithDivision.Count; l++)
		{
			this.Outline.ExpandToInclude(wallOutlineWithDivision[l]);
		}
		Double2 leftPoint = new Double2(scale * dimensionInfos.Min.X, 0.0);
		Double2 rightPoint = new Double2(scale * dimensionInfos.Max.X, 0.0);
		this.Outline.ExpandToInclude(leftPoint.X, leftPoint.Y);
		this.Outline.ExpandToInclude(rightPoint.X, rightPoint.Y);
		// A flat box is given a small height above zero.
		if (this.Outline.Size().Y <= 0.0)
		{
			this.Outline.ExpandToInclude(new Double2(leftPoint.X, 0.009999999776482582));
		}
		// Depth stays 0 unless the table's unscaled maximum Y is above the box top; for example,
		// 1.2 against 1.0 gives 0.2.
		if (dimensionInfos.Max.Y > this.Outline.Max.Y)
		{
			this.Depth = dimensionInfos.Max.Y - this.Outline.Max.Y;
		}
		if (this.Points.Length == 0)
		{
			this.IsEmpty = true;
		}
	}

	public char Character;

	public string FaceName;

	public Double2[] Points = new Double2[0];

	public int[] Indices = new int[0];

	public double Depth;

	public Bounds2D Outline = new Bounds2D();

	public bool IsEmpty;
}
