using System.Collections.Generic;
using System.Linq;
using SharpFont;
using SharpFont.TrueType;

    internal sealed partial class FontGlyphSource : IGeometryProvider
    {
        /// <summary>
        /// Glyph source that loads outlines once per index, caches them and flattens them into
        /// point lists.
        /// </summary>
        private Face face;
        private double scale;
        private bool smoothCurves;
        /// <summary>
        /// Consecutive points closer than this are treated as one point.
        /// </summary>
        protected static double PointTolerance = 0.000001;
        private readonly Dictionary<uint, double> advanceCache = new Dictionary<uint, double>();
        private readonly Dictionary<uint, GlyphOutlineData> glyphCache = new Dictionary<uint, GlyphOutlineData>();

        public FontGlyphSource(Library library, uint resolution, byte[] fontData, GlyphLoadFlags flags)
        {
            face = new Face(library, fontData, 0);
            scale = 1.0;
            // The size is set to 1024 units per side, and every metric below is divided by the
            // same 1024 * scale to give unit-sized values.
            face.SetCharSize((Fixed26Dot6)(1024.0 * scale), (Fixed26Dot6)(1024.0 * scale), resolution, resolution);
            if ((flags & GlyphLoadFlags.Oblique) != 0)
            {
                // A shear of one third slants glyphs right by about 18.4 degrees; 65536 is 1.0 in
                // 16.16 fixed point.
                double shear = 1.0 / 3.0;
                // 65536 * (1/3) truncates to 21845.
                FTMatrix matrix = new FTMatrix(65536, (int)(65536.0 * shear), 0, 65536);
                face.SetTransform(matrix);
            }
            smoothCurves = (flags & GlyphLoadFlags.Smooth) != 0;
        }

        public bool IsItalic()
        {
            return (face.StyleFlags & StyleFlags.Italic) != 0;
        }

        public bool IsVisible()
        {
            return (face.StyleFlags & StyleFlags.Bold) != 0;
        }

        public int FaceIndex()
        {
            return face.FaceIndex;
        }

        public bool HasUnicodeCharMap()
        {
            uint glyphIndex;
            // Masks the first character code with 0xF000, so this is true only when that code lies
            // at or above 0x1000.
            bool hasSymbolRange = (face.GetFirstChar(out glyphIndex) & 61440u) != 0u;
            bool hasSymbolMap = face.CharMaps.Any(map => map.PlatformId == PlatformId.Microsoft && map.Encoding == Encoding.MicrosoftSymbol);
            // Both the Microsoft symbol map and the high first code must be present.
            return hasSymbolMap & hasSymbolRange;
        }

        public double GetScale()
        {
            return face.Size.Metrics.Height.ToDouble() / (1024.0 * scale);
        }

        public Bounds2D GetLayerAt(uint glyphIndex)
        {
            GlyphOutlineData outline;
            LoadGlyphData(glyphIndex, out outline);
            Bounds2D box = new Bounds2D();
            // The box runs from the origin to the advance and ascender, so descenders lie outside
            // it.
            Double2 min = new Double2(0.0, 0.0) / (1024.0 * scale);
            Double2 max = new Double2(outline.HorizontalAdvance, outline.Ascender) / (1024.0 * scale);
            box.ExpandToInclude(min);
            box.ExpandToInclude(max);
            return box;
        }

        public double GetValueAt(uint glyphIndex)
        {
            double advance;
            // Advances are cached per glyph, so the face is queried only once per index.
            if (!advanceCache.TryGetValue(glyphIndex, out advance))
            {
                advance = face.GetAdvance(glyphIndex, LoadFlags.Default).ToDouble();
                advanceCache[glyphIndex] = advance;
            }
            return advance / (1024.0 * scale);
        }

        public MappingOptions GetMappingOptions()
        {
            return MappingOptions.GlyphIndex;
        }

        protected void LoadCharacter(char character)
        {
            face.LoadChar((uint)character, LoadFlags.Default, LoadTarget.Normal);
        }

        /// <summary>
        /// Cached copies are taken because FreeType reuses the glyph slot on the next load.
        /// </summary>
        protected bool LoadGlyphData(uint glyphIndex, out GlyphOutlineData outline)
        {
            if (!glyphCache.TryGetValue(glyphIndex, out outline))
            {
                face.LoadGlyph(glyphIndex, LoadFlags.Default, LoadTarget.Normal);
                outline = new GlyphOutlineData();
                outline.Ascender = (double)face.Size.Metrics.Ascender;
                outline.HorizontalAdvance = (double)face.Glyph.Metrics.HorizontalAdvance;
                // The arrays are cloned so that later loads cannot change cached data.
                outline.ContourEnds = (short[])face.Glyph.Outline.Contours?.Clone();
                FTVector[] points = face.Glyph.Outline.Points;
                outline.Points = points != null
                    ? points.Select(point => new FTVector { X = point.X, Y = point.Y }).ToArray()
                    : null;
                outline.Tags = (byte[])face.Glyph.Outline.Tags?.Clone();
                glyphCache[glyphIndex] = outline;
            }
            // Fails only when the glyph has no contours and no positive advance, so blank glyphs
            // with width still count as loadable.
            if (outline.ContourEnds == null && GetValueAt(glyphIndex) <= 0.0) {
                return false;
            }
            return true;
        }

        public void SetIndices(uint glyphIndex, int[] indices)
        {
        }

        public uint GetNextId(uint glyphIndex)
        {
            return face.GetCidFromGlyphIndex(glyphIndex);
        }

        public char GetCharAt(uint glyphIndex)
        {
            if (!face.HasGlyphNames)
            {
                return '\0';
            }
            // Only the first character of the glyph name is returned.
            return face.GetGlyphName(glyphIndex, 65536)[0];
        }

        public uint GetIndexOfChar(char character)
        {
            return face.GetCharIndex((uint)character);
        }

        public double GetDistance(uint leftGlyph, uint rightGlyph)
        {
            return face.GetKerning(leftGlyph, rightGlyph, KerningMode.Default).X.ToDouble() / (1024.0 * scale);
        }

        public double GetWeight(uint glyphIndex)
        {
            // Uses whichever glyph is currently loaded in the slot, not the index argument.
            double descent = (double)(face.Glyph.Metrics.Height - face.Glyph.Metrics.HorizontalBearingY);
            return descent / (1024.0 * scale);
        }

        private PointTag GetPointTag(byte tag)
        {
            // The low two bits of an outline tag give the point type: 0 is conic, 2 is cubic, and
            // anything else is on-curve.
            int kind = tag & 3;
            if (kind == 0)
            {
                return PointTag.Conic;
            }
            if (kind == 2)
            {
                return PointTag.Cubic;
            }
            return PointTag.OnCurve;
        }

        protected List<Double2> FlattenContour(FTVector[] points, byte[] tags, int start, int end)
        {
            int quadraticSteps = 5;
            int cubicSteps = 10;
            List<Double2> result = new List<Double2>();
            // A contour that starts on a conic control point needs an on-curve start: either the
            // last point, or the midpoint of the last and first points when both are conic.
            if (GetPointTag(tags[start]) == PointTag.Conic)
            {
                if (GetPointTag(tags[end]) == PointTag.OnCurve)
                {
                    result.Add(FTVectorExtensions.ToDoublePoint(points[end]));
                }
                else
                {
                    result.Add((FTVectorExtensions.ToDoublePoint(points[end]) + FTVectorExtensions.ToDoublePoint(points[start])) * 0.5);
                }
            }
            for (int i = start; i <= end; i++)
            {
                switch (GetPointTag(tags[i]))
                {
                    case PointTag.OnCurve:
                        // With a conic start, the final on-curve point was already added as the
                        // start point, so it is skipped here.
                        if (i >= end && GetPointTag(tags[start]) == PointTag.Conic)
                        {
                            continue;
                        }
                        result.Add(FTVectorExtensions.ToDoublePoint(points[i]));
                        continue;
                    case PointTag.Conic:
                        int next = i == end ? start : i + 1;
                        // Two conic points in a row imply an on-curve point at their midpoint;
                        // each segment ends there.
                        while (i < end && GetPointTag(tags[next]) == PointTag.Conic)
                        {
                            Double2 middle = (FTVectorExtensions.ToDoublePoint(points[next]) + FTVectorExtensions.ToDoublePoint(points[i])) * 0.5;
                            result.AddRange(SubdivideQuadratic(result.Last(), middle, FTVectorExtensions.ToDoublePoint(points[i]), quadraticSteps));
                            result.Add(middle);
                            i++;
                            next = i == end ? start : i + 1;
                        }
                        // When the contour ends on a conic point, the curve closes back to the
                        // first point already in the result.
                        if (i < end || GetPointTag(tags[start]) == PointTag.OnCurve)
                        {
                            result.AddRange(SubdivideQuadratic(result.Last(), FTVectorExtensions.ToDoublePoint(points[next]), FTVectorExtensions.ToDoublePoint(points[i]), quadraticSteps));
                            continue;
                        }
                        result.AddRange(SubdivideQuadratic(result.Last(), result.First(), FTVectorExtensions.ToDoublePoint(points[end]), quadraticSteps));
                        continue;
                    case PointTag.Cubic:
                        break;
                    default:
                        continue;
                }
                // A cubic segment uses two control points followed by an end point, which wraps to
                // the contour start at the end.
                int cubicEnd = i + 1 == end ? start : i + 2;
                List<Double2> cubicPoints = SubdivideCubic(result.Last(), FTVectorExtensions.ToDoublePoint(points[cubicEnd]), FTVectorExtensions.ToDoublePoint(points[i]), FTVectorExtensions.ToDoublePoint(points[i + 1]), cubicSteps);
                result.AddRange(cubicPoints);
                // Skips the second control point; the loop increment then moves past the end
                // point.
                i++;
            }
            return result;
        }

        protected List<Double2> SubdivideQuadratic(Double2 start, Double2 end, Double2 control, int steps)
        {
            List<Double2> result = new List<Double2>();
            // Emits steps - 1 interior points and leaves out both endpoints; with 5 steps, t =
            // 0.2, 0.4, 0.6 and 0.8.
            for (int step = 1; step < steps; step++)
            {
                double t = (double)step / (double)steps;
                Double2 point = start * (1d - t) * (1d - t) + control * 2d * (1d - t) * t + end * t * t;
                result.Add(point);
            }
            return result;
        }

        protected List<Double2> SubdivideCubic(Double2 start, Double2 end, Double2 control1, Double2 control2, int steps)
        {
            List<Double2> result = new List<Double2>();
            for (int step = 1; step < steps; step++)
            {
                double t = (double)step / (double)steps;
                Double2 point = start * (1d - t) * (1d - t) * (1d - t) + control1 * 3d * (1d - t) * (1d - t) * t + control2 * 3d * (1d - t) * t * t + end * t * t * t;
                result.Add(point);
            }
            return result;
        }

        public List<List<Double2>> GetGroups(uint glyphIndex)
        {
            GlyphOutlineData outline;
            LoadGlyphData(glyphIndex, out outline);
            List<List<Double2>> contours = new List<List<Double2>>();
            if (outline.ContourEnds != null)
            {
                // Outlines with zero or one point give no contours.
                if (outline.Points.Length <= 1) {
                    return contours;
                }
                int start = 0;
                for (int i = 0; i < outline.ContourEnds.Length; i++)
                {
                    List<Double2> contour = FlattenContour(outline.Points, outline.Tags, start, outline.ContourEnds[i]);
                    contour = contour.Select(ScalePoint).ToList();
                    contours.Add(RemoveDuplicatePoints(contour));
                    // Contour end indices are inclusive, so the next contour starts one past them.
                    start = outline.ContourEnds[i] + 1;
                }
                if (smoothCurves)
                {
                    CurveSmoother smoother = new CurveSmoother(contours);
                    contours = smoother.eki(0.01, 8).ekc();
                }
            }
            return contours;
        }

        protected List<Double2> RemoveDuplicatePoints(List<Double2> points)
        {
            List<Double2> result = new List<Double2>();
            if (points.Count > 0)
            {
                result.Add(points[0]);
                for (int i = 1; i < points.Count; i++)
                {
                    if (points[i].DistanceTo(points[i - 1]) > PointTolerance) {
                        result.Add(points[i]);
                    }
                }
                // Drops closing points that repeat the first point, but always keeps at least one
                // point.
                while (result.Count > 1 && result.Last().DistanceTo(result[0]) <= PointTolerance) {
                    result.RemoveAt(result.Count - 1);
                }
            }
            return result;
        }

        public bool TryGetName(SourceFile source, out string error)
        {
            error = string.Empty;
            if (source.dvh)
            {
                for (int i = 0; i < source.dvb.Count; i++)
                {
                    uint glyphIndex = (uint)source.dvb[i];
                    if (!TryLoadGlyph(glyphIndex, source.dvh, out error)) {
                        return false;
                    }
                }
            }
            else
            {
                foreach (string line in source.dva.Split(new char[] { '\n' }))
                {
                    // Lines that are only whitespace are skipped, but spaces inside other lines
                    // are still checked.
                    if (!(line.Trim() == string.Empty))
                    {
                        for (int i = 0; i < line.Length; i++)
                        {
                            uint glyphIndex = GetIndexOfChar(line[i]);
                            if (!TryLoadGlyph(glyphIndex, source.dvh, out error)) {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        public bool TryGetName(string text, out string error)
        {
            error = string.Empty;
            foreach (string line in text.Split(new char[] { '\n' }))
            {
                if (!(line.Trim() == string.Empty))
                {
                    for (int i = 0; i < line.Length; i++)
                    {
                        uint glyphIndex = GetIndexOfChar(line[i]);
                        if (!TryLoadGlyph(glyphIndex, false, out error)) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool TryLoadGlyph(uint glyphIndex, bool allowMissingGlyph, out string error)
        {
            error = string.Empty;
            // Glyph index 0 means the character has no glyph and fails without an error message.
            if (!allowMissingGlyph && glyphIndex == 0u) {
                return false;
            }
            try
            {
                GlyphOutlineData outline;
                return LoadGlyphData(glyphIndex, out outline);
            }
            catch (FreeTypeException ex)
            {
                // A hinting timeout fails with an empty error message; other FreeType errors add
                // the exception text.
                if (ex.Error != Error.ExecutionTooLong)
                {
                    error = StringTable.cxg(-417465276) + ex.Message;
                }
                return false;
            }
        }

        private Double2 ScalePoint(Double2 point)
        {
            return new Double2(point.X / scale, point.Y / scale);
        }

        protected sealed class GlyphOutlineData
        {
            public double Ascender;
            public double HorizontalAdvance;
            public short[] ContourEnds;
            public FTVector[] Points;
            public byte[] Tags;
        }
    }
