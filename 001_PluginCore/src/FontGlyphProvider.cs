/*
 * Wraps a FreeType face, loaded through SharpFont from raw font bytes, to supply glyph metrics and
 * outlines. The constructor sets a 1024-unit character size and, with the Italic option, a shear
 * transform, and most metric methods divide by 1024 * _scale. Advances and loaded outlines are
 * cached per index. GetGroups flattens an outline into one polyline per contour: it samples the
 * quadratic and cubic segments, removes repeated points and, with the Smooth option, passes the
 * result through BezierSmoother. TryGetName checks that every character of a text can be loaded.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FontGlyphProvider : IDataGateway
{
    private SharpFont.Face _face;

    private double _scale;

    private bool _smooth;

    /// <summary>
    /// Holds raw advances; scaling is applied on each read in GetAdvance.
    /// </summary>
    private readonly Dictionary<uint, double> _advanceCache = new Dictionary<uint, double>();

    private readonly Dictionary<uint, GlyphOutline> _outlineCache = new Dictionary<uint, GlyphOutline>();

    protected static double Epsilon = 1E-06;

    public FontGlyphProvider(SharpFont.Library flib, uint resolution, byte[] fontData, FontOptions type)
    {
        _face = new SharpFont.Face(flib, fontData, 0);
        _scale = 1.0;
        _face.SetCharSize((SharpFont.Fixed26Dot6)(1024.0 * _scale), (SharpFont.Fixed26Dot6)(1024.0 * _scale), resolution, resolution);
        if ((type & FontOptions.Italic) != 0)
        {
            var num = 1.0 / 3.0;
            // FTMatrix entries are 16.16 fixed point, so 65536 is 1.0. The xy term, 65536 / 3,
            // truncates to 21845 and shifts x by about a third of y, a slant of roughly 18
            // degrees.
            var matrix = new SharpFont.FTMatrix(65536, (int)(65536.0 * num), 0, 65536);
            _face.SetTransform(matrix);
        }
        _smooth = (type & FontOptions.Smooth) != 0;
    }

    public bool IsReady()
    {
        // Reports the face's own italic style flag, not the Italic option passed to the
        // constructor.
        return (_face.StyleFlags & SharpFont.StyleFlags.Italic) != 0;
    }

    public bool IsConnected()
    {
        return (_face.StyleFlags & SharpFont.StyleFlags.Bold) != 0;
    }

    public int GetFaceIndex()
    {
        return _face.FaceIndex;
    }

    public bool HasUnicodeCharMap()
    {
        uint index = default(uint);
        // GetFirstChar returns the first mapped character code. Any bit set in 0xF000 counts, so
        // 0xF020 passes and 0x0020 fails.
        bool flag = (_face.GetFirstChar(out index) & 0xF000) != 0;
        return (from charMap in _face.CharMaps
                where charMap.PlatformId == SharpFont.TrueType.PlatformId.Microsoft && charMap.Encoding == SharpFont.Encoding.MicrosoftSymbol
                select charMap).Any() && flag;
    }

    public double GetLineHeight()
    {
        return _face.Size.Metrics.Height.ToDouble() / (1024.0 * _scale);
    }

    public BoundingBox GetItemAt(uint charCode)
    {
        LoadGlyph(charCode, out var outline);
        var box = new BoundingBox();
        // The box spans from the origin to (advance, ascender). With 1024 * _scale = 1024, an
        // advance of 512 becomes 0.5.
        var origin = new BuildOptions(0.0, 0.0) / (1024.0 * _scale);
        var extent = new BuildOptions(outline.HorizontalAdvance, outline.Ascender) / (1024.0 * _scale);
        box.jzu(origin);
        box.jzu(extent);
        return box;
    }

    public double GetAdvance(uint charCode)
    {
        if (!_advanceCache.TryGetValue(charCode, out double value))
        {
            // Each index is computed once and cached unscaled; a raw 1024 returns 1.0 while _scale
            // is 1.
            value = _face.GetAdvance(charCode, SharpFont.LoadFlags.Default).ToDouble();
            _advanceCache[charCode] = value;
        }
        return value / (1024.0 * _scale);
    }

    public EmbeddingPermission GetSession()
    {
        return EmbeddingPermission.Installable;
    }

    protected void LoadCharacter(char character)
    {
        _face.LoadChar(character, SharpFont.LoadFlags.Default, SharpFont.LoadTarget.Normal);
    }

    protected bool LoadGlyph(uint glyphIndex, out GlyphOutline outline)
    {
        if (!_outlineCache.TryGetValue(glyphIndex, out outline))
        {
            // The face keeps one glyph slot, and the next load overwrites it, so the arrays are
            // copied before they are cached.
            _face.LoadGlyph(glyphIndex, SharpFont.LoadFlags.Default, SharpFont.LoadTarget.Normal);
            outline = new GlyphOutline
            {
                Ascender = (double)_face.Size.Metrics.Ascender,
                HorizontalAdvance = (double)_face.Glyph.Metrics.HorizontalAdvance,
                ContourEnds = (short[])_face.Glyph.Outline.Contours?.Clone(),
                Points = _face.Glyph.Outline.Points?.Select((SharpFont.FTVector point) => new SharpFont.FTVector
                {
                    X = point.X,
                    Y = point.Y
                }).ToArray(),
                Tags = (byte[])_face.Glyph.Outline.Tags?.Clone()
            };
            _outlineCache[glyphIndex] = outline;
        }
        // A glyph with no contours, such as a space, counts as loadable only when its advance is
        // positive.
        if (outline.ContourEnds == null)
        {
            if (GetAdvance(glyphIndex) <= 0.0)
            {
                return false;
            }
            return true;
        }
        return true;
    }

    public void Fill(uint glyphIndex, int[] glyphUnicodes)
    {
    }

    public uint GetCid(uint glyphIndex)
    {
        return _face.GetCidFromGlyphIndex(glyphIndex);
    }

    public char GetCharAt(uint glyphIndex)
    {
        if (!_face.HasGlyphNames)
        {
            return '\0';
        }
        // Only the first character of the glyph name is returned.
        return _face.GetGlyphName(glyphIndex, 65536)[0];
    }

    public uint GetIndexOf(char character)
    {
        return _face.GetCharIndex(character);
    }

    public double GetRange(uint glyphIndex, uint nextGlyphIndex)
    {
        // Only the horizontal kerning component is used, scaled like the other metrics.
        return _face.GetKerning(glyphIndex, nextGlyphIndex, SharpFont.KerningMode.Default).X.ToDouble() / (1024.0 * _scale);
    }

    public double GetScore(uint glyphIndex)
    {
        // Reads whichever glyph the face loaded last. A cache hit in LoadGlyph does not reload the
        // slot.
        return (double)(_face.Glyph.Metrics.Height - _face.Glyph.Metrics.HorizontalBearingY) / (1024.0 * _scale);
    }

    private PointTag GetPointTag(byte contourType)
    {
        // The low two bits of a FreeType point tag give its kind: 0 is a conic control, 2 is a
        // cubic control, and 1 or 3 map to on-curve. For example, tag 0x05 gives 1, which is
        // on-curve.
        int num = contourType & 3;
        if (num == 0)
        {
            return PointTag.Conic;
        }
        if (num == 2)
        {
            return PointTag.Cubic;
        }
        return PointTag.OnCurve;
    }

    protected List<BuildOptions> ExpandContourPoints(SharpFont.FTVector[] contour, byte[] contourTypes, int startIndex, int endIndex)
    {
        // count is the number of quadratic segments and segments the number of cubic ones, which
        // gives 4 and 9 sampled points per curve.
        int count = 5;
        int segments = 10;
        List<BuildOptions> list = new List<BuildOptions>();
        // A contour that starts on a conic control has no on-curve start. One is seeded from the
        // last point, or from the midpoint of the last and first points when both are controls.
        if (GetPointTag(contourTypes[startIndex]) == PointTag.Conic)
        {
            if (GetPointTag(contourTypes[endIndex]) == PointTag.OnCurve)
            {
                list.Add(PointConverter.kao(contour[endIndex]));
            }
            else
            {
                list.Add((PointConverter.kao(contour[endIndex]) + PointConverter.kao(contour[startIndex])) * 0.5);
            }
        }
        for (int i = startIndex; i <= endIndex; i++)
        {
            switch (GetPointTag(contourTypes[i]))
            {
                case PointTag.OnCurve:
                    // When the contour was seeded from its last point, that point is already at
                    // the front and is not added again.
                    if (i < endIndex || GetPointTag(contourTypes[startIndex]) != PointTag.Conic)
                    {
                        list.Add(PointConverter.kao(contour[i]));
                    }
                    break;
                case PointTag.Conic:
                    {
                        int j;
                        // Consecutive conic controls imply on-curve midpoints between them. Trace
                        // for A on, B conic, C conic, D on: A is added first. At B, a curve from A
                        // to the midpoint M of B and C, bent by B, is added, followed by M. Then a
                        // curve from M to D, bent by C, is added, and the next pass adds D.
                        for (j = ((i == endIndex) ? startIndex : (i + 1)); i < endIndex && GetPointTag(contourTypes[j]) == PointTag.Conic; j = ((i == endIndex) ? startIndex : (i + 1)))
                        {
                            BuildOptions midpoint = (PointConverter.kao(contour[j]) + PointConverter.kao(contour[i])) * 0.5;
                            var curve = GenerateQuadraticCurve(list.Last(), midpoint, PointConverter.kao(contour[i]), count);
                            list.AddRange(curve);
                            list.Add(midpoint);
                            i++;
                        }
                        if (i < endIndex || GetPointTag(contourTypes[startIndex]) == PointTag.OnCurve)
                        {
                            var curve2 = GenerateQuadraticCurve(list.Last(), PointConverter.kao(contour[j]), PointConverter.kao(contour[i]), count);
                            list.AddRange(curve2);
                        }
                        else
                        {
                            // The contour's last point is a conic control, so the curve closes
                            // back to the first point in the list.
                            var curve2 = GenerateQuadraticCurve(list.Last(), list.First(), PointConverter.kao(contour[endIndex]), count);
                            list.AddRange(curve2);
                        }
                        break;
                    }
                case PointTag.Cubic:
                    {
                        // Points i and i + 1 are the two controls. The end point is i + 2, or the
                        // contour start when i + 1 is the last point. The sampled curve excludes
                        // both ends, so the next pass adds i + 2 when it is on-curve.
                        int index = ((i + 1 == endIndex) ? startIndex : (i + 2));
                        var curve2 = GenerateCubicCurve(list.Last(), PointConverter.kao(contour[index]), PointConverter.kao(contour[i]), PointConverter.kao(contour[i + 1]), segments);
                        list.AddRange(curve2);
                        i++;
                        break;
                    }
            }
        }
        return list;
    }

    protected List<BuildOptions> GenerateQuadraticCurve(BuildOptions start, BuildOptions end, BuildOptions control, int segments)
    {
        List<BuildOptions> list = new List<BuildOptions>();
        for (int i = 1; i < segments; i++)
        {
            // t takes the values i / segments for i = 1 .. segments - 1, so both ends are skipped.
            // With 5 segments, t is 0.2, 0.4, 0.6 and 0.8.
            double num = i / (double)segments;
            BuildOptions value = start * (1.0 - num) * (1.0 - num) + control * 2.0 * (1.0 - num) * num + end * num * num;
            list.Add(value);
        }
        return list;
    }

    protected List<BuildOptions> GenerateCubicCurve(BuildOptions start, BuildOptions end, BuildOptions controlA, BuildOptions controlB, int segments)
    {
        List<BuildOptions> list = new List<BuildOptions>();
        for (int i = 1; i < segments; i++)
        {
            double num = i / (double)segments;
            // Cubic Bernstein form with the same sampling; 10 segments give 9 points.
            BuildOptions value = start * (1.0 - num) * (1.0 - num) * (1.0 - num) + controlA * 3.0 * (1.0 - num) * (1.0 - num) * num + controlB * 3.0 * (1.0 - num) * num * num + end * num * num * num;
            list.Add(value);
        }
        return list;
    }

    public List<List<BuildOptions>> GetGroups(uint glyphIndex)
    {
        LoadGlyph(glyphIndex, out var outline);
        List<List<BuildOptions>> list = new List<List<BuildOptions>>();
        if (outline.ContourEnds != null)
        {
            if (outline.Points.Length <= 1)
            {
                return list;
            }
            // endIndex holds the first point of the current contour. ContourEnds entries are
            // inclusive last indices, so ends {3, 7} give contours 0..3 and 4..7.
            int endIndex = 0;
            for (int i = 0; i < outline.ContourEnds.Length; i++)
            {
                List<BuildOptions> contour = ExpandContourPoints(outline.Points, outline.Tags, endIndex, outline.ContourEnds[i]);
                // Points are divided only by _scale here, not by 1024 * _scale as the metric
                // methods are.
                contour = contour.Select(ScalePoint).ToList();
                List<BuildOptions> item = RemoveDuplicatePoints(contour);
                list.Add(item);
                endIndex = outline.ContourEnds[i] + 1;
            }
            if (_smooth)
            {
                BezierSmoother smoother = new BezierSmoother(list);
                list = smoother.lyw(0.01, 8).lyq();
            }
        }
        return list;
    }

    protected List<BuildOptions> RemoveDuplicatePoints(List<BuildOptions> points)
    {
        List<BuildOptions> list = new List<BuildOptions>();
        if (points.Count > 0)
        {
            list.Add(points[0]);
            for (int i = 1; i < points.Count; i++)
            {
                // Each point is compared with the preceding input point, not the last kept one,
                // against Epsilon (1e-6).
                if (points[i].cfj(points[i - 1]) > Epsilon)
                {
                    list.Add(points[i]);
                }
            }
            // Trailing points that match the first are trimmed so a closed contour does not repeat
            // its start. At least one point remains.
            while (list.Count > 1 && list.Last().cfj(list[0]) <= Epsilon)
            {
                list.RemoveAt(list.Count - 1);
            }
        }
        return list;
    }

    public bool TryGetName(LocalizedName text, out string error)
    {
        error = string.Empty;
        // With jnh set, jnc entries are used as glyph indices directly and index 0 is allowed.
        // Otherwise each character of jnb is mapped through the charmap.
        if (text.jnh)
        {
            for (int i = 0; i < text.jnc.Count; i++)
            {
                uint num = (uint)text.jnc[i];
                if (!CanLoadGlyph(num, text.jnh, out error))
                {
                    return false;
                }
            }
        }
        else
        {
            string[] array = text.jnb.Split('\n');
            foreach (string text2 in array)
            {
                // Blank lines are skipped, but spaces inside a non-blank line are still checked.
                if (!(text2.Trim() == string.Empty))
                {
                    for (int j = 0; j < text2.Length; j++)
                    {
                        char c = text2[j];
                        uint glyphIndex = GetIndexOf(c);
                        if (!CanLoadGlyph(glyphIndex, text.jnh, out error))
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    public bool TryGetName(string value, out string error)
    {
        error = string.Empty;
        string[] array = value.Split('\n');
        foreach (string text in array)
        {
            if (!(text.Trim() == string.Empty))
            {
                for (int j = 0; j < text.Length; j++)
                {
                    char c = text[j];
                    uint glyphIndex = GetIndexOf(c);
                    // A missing character maps to glyph 0 and is rejected with an empty error.
                    if (!CanLoadGlyph(glyphIndex, showUnavailableGlyphs: false, out error))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    private bool CanLoadGlyph(uint glyphIndex, bool showUnavailableGlyphs, out string error)
    {
        error = string.Empty;
        // Glyph 0 is FreeType's missing-glyph index. It fails without an error message unless
        // showUnavailableGlyphs is set.
        if (!showUnavailableGlyphs && glyphIndex == 0)
        {
            return false;
        }
        bool result;
        try
        {
            result = LoadGlyph(glyphIndex, out var outline);
        }
        catch (SharpFont.FreeTypeException ex)
        {
            // ExecutionTooLong still returns false but leaves error empty; other FreeType errors
            // append their message.
            if (ex.Error != SharpFont.Error.ExecutionTooLong)
            {
                error = ResourceStrings.hws(446014766) + ex.Message;
            }
            return false;
        }
        return result;
    }

    private BuildOptions ScalePoint(BuildOptions point)
    {
        return new BuildOptions(point.X / _scale, point.Y / _scale);
    }

    protected sealed class GlyphOutline
    {
        /// <summary>
        /// Ascender comes from the face size, so it is the same for every cached glyph.
        /// </summary>
        public double Ascender;

        public double HorizontalAdvance;

        public short[] ContourEnds;

        public SharpFont.FTVector[] Points;

        public byte[] Tags;
    }
}
