/*
 * Wraps a FreeType face loaded from a byte array and answers layout queries about it: glyph
 * advances, kerning, line height, bounding boxes and outlines flattened into polygons. The face is
 * sized at 1024 points, so each metric is divided by 1024 times scale to normalize it. LoadGlyph
 * copies the face's glyph slot into a cache keyed by glyph index, and GetNode, GetRows and
 * TryLoadCharacter read from that cache. GetRows passes each contour through ExpandContour, which
 * turns quadratic and cubic segments into sampled points. It then scales the points, drops
 * near-duplicates and, for bold faces, offsets the polygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharpFont;
using SharpFont.TrueType;

internal sealed partial class FreeTypeFont : IIndexedTable
{
  /// <summary>
  /// Squared-distance threshold, so points closer than 0.001 apart count as the same point in
  /// RemoveDuplicatePoints.
  /// </summary>
  protected static double MinSegmentLength = 1E-06;
  private SharpFont.Face face;
  /// <summary>
  /// Fixed at 1.0 by the constructor; every normalized metric divides by 1024 * scale, while
  /// ScalePoint divides outline points by scale alone.
  /// </summary>
  private double scale;
  /// <summary>
  /// Set from FontFlags.Bold; makes GetRows grow the outline polygons rather than relying on a bold
  /// face.
  /// </summary>
  private bool offsetContours;
  /// <summary>
  /// Raw advances from GetAdvance keyed by glyph index, stored before normalization.
  /// </summary>
  private readonly Dictionary<uint, double> advanceCache;
  /// <summary>
  /// Outline snapshots, needed because every load overwrites the face's single glyph slot.
  /// </summary>
  private readonly Dictionary<uint, FreeTypeFont.GlyphData> glyphCache;

  public FreeTypeFont(Library library, uint resolution, byte[] data, FontFlags flags)
  {
    this.advanceCache = new Dictionary<uint, double>();
    this.glyphCache = new Dictionary<uint, FreeTypeFont.GlyphData>();
    this.face = new SharpFont.Face(library, data, 0);
    this.scale = 1.0;
    // 1024 in 26.6 fixed point at the given resolution both ways; at 72 dpi one em is 1024 pixels,
    // so dividing by 1024 later gives 1.0 per em.
    this.face.SetCharSize((Fixed26Dot6) (1024.0 * this.scale), (Fixed26Dot6) (1024.0 * this.scale), resolution, resolution);
    if ((flags & FontFlags.Italic) != FontFlags.None)
    {
      // Shear matrix in 16.16 fixed point, where 65536 is 1.0: x' = x + y/3, so a point 3 units up
      // moves 1 unit right.
      double slant = 1.0 / 3.0;
      FTMatrix matrix = new FTMatrix(65536, (int) (65536.0 * slant), 0, 65536);
      this.face.SetTransform(matrix);
    }
    this.offsetContours = (flags & FontFlags.Bold) != FontFlags.None;
  }

  /// <summary>
  /// True when the face's own style flags include Italic; the constructor's Italic flag only adds a
  /// transform and does not change this.
  /// </summary>
  public bool IsEmpty()
  {
    return ((int) this.face.StyleFlags & (int) StyleFlags.Italic) != 0;
  }

  /// <summary>
  /// Reports the Bold style flag of the face itself, not the Bold flag passed to the constructor.
  /// </summary>
  public bool IsValid()
  {
    return ((int) this.face.StyleFlags & (int) StyleFlags.Bold) != 0;
  }

  public int GetFaceIndex()
  {
    return this.face.FaceIndex;
  }

  /// <summary>
  /// True only when the face has a Microsoft Symbol charmap and the first character code of the
  /// active charmap has any of the bits 0xF000 set; the glyph index from GetFirstChar is not used.
  /// </summary>
  public bool HasUnicodeCmap()
  {
    uint glyphIndex;
    bool hasSymbolRange = (this.face.GetFirstChar(out glyphIndex) & 61440U) != 0U;
    return this.face.CharMaps.Any(map => map.PlatformId == PlatformId.Microsoft && map.Encoding == Encoding.MicrosoftSymbol) & hasSymbolRange;
  }

  /// <summary>
  /// Line height from the size metrics, normalized the same way as advances.
  /// </summary>
  public double GetTotal()
  {
    return this.face.Size.Metrics.Height.ToDouble() / (1024.0 * this.scale);
  }

  /// <summary>
  /// Box from the origin to (advance, ascender) of the cached glyph, ignoring descent and the
  /// actual outline; each corner is divided by 1024 * scale.
  /// </summary>
  public Bounds2D GetNode(uint glyphIndex)
  {
    FreeTypeFont.GlyphData glyph;
    this.LoadGlyph(glyphIndex, out glyph);
    Bounds2D box = new Bounds2D();
    box.ExpandToInclude(new Double2(0.0, 0.0) / (1024.0 * this.scale));
    box.ExpandToInclude(new Double2(glyph.HorizontalAdvance, glyph.Ascender) / (1024.0 * this.scale));
    return box;
  }

  /// <summary>
  /// Caches the raw advance and normalizes it on every call; for example, a raw advance of 512
  /// returns 0.5.
  /// </summary>
  public double GetValue(uint glyphIndex)
  {
    double advance;
    if (!this.advanceCache.TryGetValue(glyphIndex, out advance))
    {
      advance = this.face.GetAdvance(glyphIndex, LoadFlags.Default).ToDouble();
      this.advanceCache[glyphIndex] = advance;
    }
    return advance / (1024.0 * this.scale);
  }

  public ComparisonKind ReadHeader()
  {
    return ComparisonKind.Outline;
  }

  /// <summary>
  /// Loads into the glyph slot without caching, so GetWeight can read that glyph's metrics
  /// afterwards.
  /// </summary>
  protected void LoadChar(char character)
  {
    this.face.LoadChar((uint) character, LoadFlags.Default, LoadTarget.Normal);
  }

  /// <summary>
  /// Returns true when the glyph has contours or a positive advance; a glyph with no contours and
  /// zero advance yields false even though it is cached.
  /// </summary>
  protected bool LoadGlyph(uint glyphIndex, out FreeTypeFont.GlyphData glyph)
  {
    if (!this.glyphCache.TryGetValue(glyphIndex, out glyph))
    {
      this.face.LoadGlyph(glyphIndex, LoadFlags.Default, LoadTarget.Normal);
      FTVector[] points = this.face.Glyph.Outline.Points;
      // Arrays are cloned so that later loads, which reuse the glyph slot, cannot change the
      // cached data.
      glyph = new FreeTypeFont.GlyphData()
      {
        Ascender = (double) this.face.Size.Metrics.Ascender,
        HorizontalAdvance = (double) this.face.Glyph.Metrics.HorizontalAdvance,
        ContourEnds = this.face.Glyph.Outline.Contours == null ? null : (short[]) this.face.Glyph.Outline.Contours.Clone(),
        Points = points == null ? null : points.Select(point => new FTVector() { X = point.X, Y = point.Y }).ToArray(),
        Tags = (byte[]) this.face.Glyph.Outline.Tags?.Clone()
      };
      this.glyphCache[glyphIndex] = glyph;
    }
    return glyph.ContourEnds != null || (this.GetValue(glyphIndex) > 0.0);
  }

  public void SetValues(uint glyphIndex, int[] values)
  {
  }

  public uint GetParent(uint glyphIndex)
  {
    return this.face.GetCidFromGlyphIndex(glyphIndex);
  }

  public char GetChar(uint glyphIndex)
  {
    // First character of the glyph name (65536-character buffer), or '\0' when the face stores no
    // glyph names.
    return this.face.HasGlyphNames ? this.face.GetGlyphName(glyphIndex, 65536)[0] : char.MinValue;
  }

  public uint GetIndex(char character)
  {
    return this.face.GetCharIndex((uint) character);
  }

  /// <summary>
  /// Horizontal kerning between two glyph indices, normalized like advances.
  /// </summary>
  public double GetDistance(uint left, uint right)
  {
    return this.face.GetKerning(left, right, KerningMode.Default).X.ToDouble() / (1024.0 * this.scale);
  }

  /// <summary>
  /// Ignores glyphIndex and reads the glyph slot's current metrics, which belong to the glyph last
  /// loaded by LoadChar or by LoadGlyph on a cache miss; returns height minus vertical bearing,
  /// normalized.
  /// </summary>
  public double GetWeight(uint glyphIndex)
  {
    return (this.face.Glyph.Metrics.Height - this.face.Glyph.Metrics.HorizontalBearingY).ToDouble() / (1024.0 * this.scale);
  }

  #region private logics
  /// <summary>
  /// FreeType tag bit 0 marks an on-curve point and bit 1 a cubic control, so low bits 0 give a
  /// quadratic control, 2 a cubic control, and 1 or 3 an on-curve point.
  /// </summary>
  private PointTag GetPointTag(byte tag)
  {
    switch (tag & 3)
    {
      case 0:
        return PointTag.Bezier2;
      case 2:
        return PointTag.Bezier3;
      default:
        return PointTag.OnCurve;
    }
  }

  /// <summary>
  /// Flattens points start..end inclusive into a polyline. The samplers leave out both endpoints,
  /// so a segment's end is added when the loop reaches it as an on-curve point or, at the contour's
  /// close, is the first point already in the list.
  /// </summary>
  protected List<Double2> ExpandContour(FTVector[] points, byte[] tags, int start, int end)
  {
    List<Double2> contour = new List<Double2>();
    // A contour that opens on a quadratic control has no on-curve start, so one is seeded: the
    // last point if it is on-curve, otherwise the implied midpoint, e.g. last (10,0) and first
    // (0,0) give (5,0).
    if (this.GetPointTag(tags[start]) == PointTag.Bezier2)
    {
      if (this.GetPointTag(tags[end]) == PointTag.OnCurve)
        contour.Add(VectorExtensions.ToPoint(points[end]));
      else
        contour.Add((VectorExtensions.ToPoint(points[end]) + VectorExtensions.ToPoint(points[start])) * 0.5);
    }
    for (int i = start; i <= end; ++i)
    {
      switch (this.GetPointTag(tags[i]))
      {
        case PointTag.OnCurve:
          // Skips the last on-curve point when the seed already holds it.
          if (i < end || this.GetPointTag(tags[start]) != PointTag.Bezier2)
          {
            contour.Add(VectorExtensions.ToPoint(points[i]));
            continue;
          }
          continue;
        case PointTag.Bezier2:
          int next = i == end ? start : i + 1;
          // Two consecutive quadratic controls imply an on-curve midpoint between them; each run
          // is sampled with 5 steps (4 interior points), then the midpoint is appended.
          while (i < end && this.GetPointTag(tags[next]) == PointTag.Bezier2)
          {
            Double2 middle = (VectorExtensions.ToPoint(points[next]) + VectorExtensions.ToPoint(points[i])) * 0.5;
            List<Double2> samples = this.SampleQuadratic(contour.Last<Double2>(), middle, VectorExtensions.ToPoint(points[i]), 5);
            contour.AddRange(samples);
            contour.Add(middle);
            ++i;
            next = i == end ? start : i + 1;
          }
          // A control that is not last, or one that closes onto an on-curve start, curves to the
          // next point.
          if (i < end || this.GetPointTag(tags[start]) == PointTag.OnCurve)
          {
            List<Double2> samples = this.SampleQuadratic(contour.Last<Double2>(), VectorExtensions.ToPoint(points[next]), VectorExtensions.ToPoint(points[i]), 5);
            contour.AddRange(samples);
            continue;
          }
          // A final control after a quadratic start curves back to the seeded first point.
          List<Double2> closingSamples = this.SampleQuadratic(contour.Last<Double2>(), contour.First<Double2>(), VectorExtensions.ToPoint(points[end]), 5);
          contour.AddRange(closingSamples);
          continue;
        case PointTag.Bezier3:
          break;
        default:
          continue;
      }
      // Points i and i+1 are the controls and the curve ends at i+2, or wraps to start when i+1 is
      // the last point; 10 steps add 9 interior points, and ++i skips the second control.
      int endIndex = i + 1 == end ? start : i + 2;
      List<Double2> cubicSamples = this.SampleCubic(contour.Last<Double2>(), VectorExtensions.ToPoint(points[endIndex]), VectorExtensions.ToPoint(points[i]), VectorExtensions.ToPoint(points[i + 1]), 10);
      contour.AddRange(cubicSamples);
      ++i;
    }
    return contour;
  }

  /// <summary>
  /// Returns steps - 1 points at t = 1/steps through (steps-1)/steps of the quadratic Bezier,
  /// leaving out both ends.
  /// </summary>
  protected List<Double2> SampleQuadratic(Double2 from, Double2 to, Double2 control, int steps)
  {
    List<Double2> samples = new List<Double2>();
    for (int index = 1; index < steps; ++index)
    {
      double t = (double) index / (double) steps;
      Double2 pt = from * (1.0 - t) * (1.0 - t) + control * 2.0 * (1.0 - t) * t + to * t * t;
      samples.Add(pt);
    }
    return samples;
  }

  /// <summary>
  /// Same sampling for a cubic Bezier with two controls.
  /// </summary>
  protected List<Double2> SampleCubic(Double2 from, Double2 to, Double2 control1, Double2 control2, int steps)
  {
    List<Double2> samples = new List<Double2>();
    for (int index = 1; index < steps; ++index)
    {
      double t = (double) index / (double) steps;
      Double2 pt = from * (1.0 - t) * (1.0 - t) * (1.0 - t) + control1 * 3.0 * (1.0 - t) * (1.0 - t) * t + control2 * 3.0 * (1.0 - t) * t * t + to * t * t * t;
      samples.Add(pt);
    }
    return samples;
  }

  public List<List<Double2>> GetRows(uint glyphIndex)
  {
    FreeTypeFont.GlyphData glyph;
    this.LoadGlyph(glyphIndex, out glyph);
    List<List<Double2>> contours = new List<List<Double2>>();
    if (glyph.ContourEnds != null)
    {
      // Outlines with at most one point give no contours.
      if (glyph.Points.Length <= 1)
        return contours;
      int start = 0;
      for (int i = 0; i < glyph.ContourEnds.Length; ++i)
      {
        List<Double2> contour = this.ExpandContour(glyph.Points, glyph.Tags, start, glyph.ContourEnds[i]);
        contour = contour.Select<Double2, Double2>(this.ScalePoint).ToList<Double2>();
        contours.Add(this.RemoveDuplicatePoints(contour));
        // Contour ends are inclusive indices, so the next contour starts one past the previous
        // end.
        start = glyph.ContourEnds[i] + 1;
      }
      if (this.offsetContours)
      {
        PolygonSet polygons = new PolygonSet(contours);
        // Bold is produced by offsetting the whole polygon set by 0.01.
        contours = polygons.Offset(0.01, 8).ToNestedLists();
      }
    }
    return contours;
  }

  /// <summary>
  /// Each point is compared with the previous input point, not the last kept one. Trailing points
  /// within the threshold of the first are then dropped, because the contour closes implicitly; a
  /// last point equal to the first is removed.
  /// </summary>
  protected List<Double2> RemoveDuplicatePoints(List<Double2> points)
  {
    List<Double2> result = new List<Double2>();
    if (points.Count > 0)
    {
      result.Add(points[0]);
      for (int index = 1; index < points.Count; ++index)
      {
        if (points[index].DistanceSquaredTo(points[index - 1]) > FreeTypeFont.MinSegmentLength)
          result.Add(points[index]);
      }
      while (result.Count > 1 && result.Last<Double2>().DistanceSquaredTo(result[0]) <= FreeTypeFont.MinSegmentLength)
        result.RemoveAt(result.Count - 1);
    }
    return result;
  }

  /// <summary>
  /// Grouped glyphs use ChannelIds directly as glyph indices; otherwise every character of each
  /// non-blank Label line is mapped through GetIndex. Stops at the first failure, and error may
  /// then be empty.
  /// </summary>
  public bool TryResolve(Glyph glyph, out string error)
  {
    error = string.Empty;
    if (glyph.IsGrouped)
    {
      for (int i = 0; i < glyph.ChannelIds.Count; ++i)
      {
        uint characterCode = (uint) glyph.ChannelIds[i];
        if (!this.TryLoadCharacter(characterCode, glyph.IsGrouped, out error))
          return false;
      }
    }
    else
    {
      foreach (string line in glyph.Label.Split(new char[1]
      {
        '\n'
      }))
      {
        if (!(line.Trim() == string.Empty))
        {
          for (int i = 0; i < line.Length; ++i)
          {
            char character = line[i];
            uint characterCode = this.GetIndex(character);
            if (!this.TryLoadCharacter(characterCode, glyph.IsGrouped, out error))
              return false;
          }
        }
      }
    }
    return true;
  }

  /// <summary>
  /// Same per-character loading as the ungrouped branch above; spaces inside a non-blank line are
  /// loaded too.
  /// </summary>
  public bool TryResolve(string text, out string error)
  {
    error = string.Empty;
    foreach (string line in text.Split(new char[1]
    {
      '\n'
    }))
    {
      if (!(line.Trim() == string.Empty))
      {
        for (int i = 0; i < line.Length; ++i)
        {
          char character = line[i];
          uint characterCode = this.GetIndex(character);
          if (!this.TryLoadCharacter(characterCode, false, out error))
            return false;
        }
      }
    }
    return true;
  }

  private bool TryLoadCharacter(uint characterCode, bool isGrouped, out string error)
  {
    error = string.Empty;
    // FreeType returns index 0 for an unmapped character, so ungrouped text fails on it with an
    // empty error.
    if (!isGrouped && characterCode == 0U)
      return false;
    try
    {
      FreeTypeFont.GlyphData glyph;
      return this.LoadGlyph(characterCode, out glyph);
    }
    catch (FreeTypeException ex)
    {
      // ExecutionTooLong fails with no message; any other FreeType error puts a decoded prefix
      // before the exception text. Other exception types propagate.
      if (ex.Error != Error.ExecutionTooLong)
        error = StringResolver.Decode(344108026) + ex.Message;
      return false;
    }
  }

  /// <summary>
  /// Divides by scale only; unlike the metric getters, there is no 1024 factor.
  /// </summary>
  private Double2 ScalePoint(Double2 point)
  {
    return new Double2(point.X / this.scale, point.Y / this.scale);
  }
  #endregion

  /// <summary>
  /// Raw, unnormalized copy of one glyph's metrics and outline, as read from the face.
  /// </summary>
  protected sealed class GlyphData
  {
    public double Ascender;
    public double HorizontalAdvance;
    public short[] ContourEnds;
    public FTVector[] Points;
    public byte[] Tags;
  }
}
