/*
 * Wraps a WPF GlyphTypeface and answers metric queries by glyph index: advance widths, bearings,
 * bounding boxes, character lookups and flattened outlines in em units. The typeface comes from an
 * existing instance, a URI, or raw bytes; bytes are given a pack URI through a private in-memory
 * package that exists only during construction. Members read the shared typeface field directly,
 * so after Dispose clears it every member except SetValues throws a NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed partial class GlyphFont : IIndexedTable, IDisposable
{
    private GlyphTypeface typeface;
    internal GlyphFont(GlyphTypeface typeface)
    {
        this.typeface = typeface;
    }
    internal GlyphFont(Uri source, FontFlags simulations)
    {
        // The cast is numeric, so FontFlags values must line up with the StyleSimulations values.
        typeface = new GlyphTypeface(source, (StyleSimulations)simulations);
    }
    internal GlyphFont(byte[] source, FontFlags simulations)
    {
        using (TempFontPackage manager = new TempFontPackage())
        using (MemoryStream stream = new MemoryStream(source))
        {
            // The typeface is built from the pack URI while the part still exists; the part is
            // then deleted and the package disposed when the using blocks end.
            Uri uri = manager.AddStream(stream);
            typeface = new GlyphTypeface(uri, (StyleSimulations)simulations);
            manager.DeletePart(uri);
        }
    }
    internal bool AllowsEmbedding()
    {
        return true;
    }
    public void Dispose()
    {
        // The typeface keeps no stream open and is not disposable, so the reference to it is all
        // there is to release.
        typeface = null;
    }
    protected double ApplyLeftSideBearing(double x, uint gid, Bounds2D p)
    {
        // Shifts x so the outline's leftmost point lands at the glyph's left side bearing: with
        // Min.X 0.05 and bearing 0.08, x 0.05 becomes 0.08.
        return x - p.Min.X + typeface.LeftSideBearings[(ushort)gid];
    }
    protected double ApplyBaselineOffset(double y, uint gid, Bounds2D p)
    {
        // Flips y to point upward: the outline's top (y = Min.Y) maps to Size.Y minus the
        // baseline-to-bottom distance and its bottom maps to minus that distance.
        return p.Size().Y
            - (y - p.Min.Y)
            - typeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)gid];
    }
    public double GetTotal()
    {
        return typeface.Height;
    }
    public uint GetIndex(char character)
    {
        ushort glyphIndex;
        // An unmapped character leaves glyphIndex at 0, so glyph 0 is returned.
        typeface.CharacterToGlyphMap.TryGetValue(character, out glyphIndex);
        return glyphIndex;
    }
    public double GetValue(uint gid)
    {
        return typeface.AdvanceWidths[(ushort)gid];
    }
    public char GetChar(uint gid)
    {
        // If several characters share the glyph, the first in the map's order wins; if none does,
        // the default pair yields '\0'.
        return (char)typeface.CharacterToGlyphMap.FirstOrDefault(cglyph => cglyph.Value == gid).Key;
    }
    public double GetDistance(uint previousgid, uint gid)
    {
        // Always 0, so no pair adjustment is applied between glyphs.
        return 0;
    }
    /// <summary>
    /// A TrueType or OpenType face has no CID map, so a glyph index stands for itself.
    /// </summary>
    public uint GetParent(uint gid)
    {
        return gid;
    }
    public double GetWeight(uint gid)
    {
        return typeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)gid];
    }
    public Bounds2D GetNode(uint gid)
    {
        return GetGlyphMetrics((ushort)gid);
    }
    protected Bounds2D GetGlyphMetrics(ushort i)
    {
        Bounds2D offsets = new Bounds2D();
        // Despite their names, height holds the black-box bottom y and width the top y (bottom
        // plus advance height minus both vertical bearings); the box runs from the left bearing to
        // the advance width minus the right bearing.
        double height = -typeface.DistancesFromHorizontalBaselineToBlackBoxBottom[i];
        double width = height + typeface.AdvanceHeights[i] - typeface.BottomSideBearings[i] - typeface.TopSideBearings[i];
        Double2 bottom = new Double2(typeface.LeftSideBearings[i], height);
        Double2 top = new Double2(typeface.AdvanceWidths[i] - typeface.RightSideBearings[i], width);
        offsets.ExpandToInclude(bottom);
        offsets.ExpandToInclude(top);
        return offsets;
    }
    public bool TryResolve(string text, out string characters)
    {
        characters = string.Empty;
        // Whitespace-only text resolves at once; otherwise every character, spaces included, must
        // be in the map. The output string is always empty, and null text throws on Trim.
        if (text.Trim() == string.Empty)
        {
            return true;
        }
        for (int k = 0; k < text.Length; k++)
        {
            char c = text[k];
            ushort index;
            if (!typeface.CharacterToGlyphMap.TryGetValue(c, out index))
            {
                return false;
            }
        }
        return true;
    }
    public void SetValues(uint index, int[] value)
    {
        GlyphTypeface face = typeface;
        if (face != null)
        {
            IDictionary<System.Globalization.CultureInfo, string> dic = face.FamilyNames;
            ICollection<string> val = dic?.Values;
            // Only for one named family, glyph 49 and exactly bold weight does it overwrite
            // element 8, so value then needs at least nine elements.
            if (val != null && typeface.FamilyNames.Values.ToList().Contains("FreeSans") && index == 49 && typeface.Weight == FontWeights.Bold)
                value[8] = 10;
        }
    }
    public List<List<Double2>> GetRows(uint gid)
    {
        List<List<Double2>> result;
        double smallSize = 10;
        double scale = 0;
        Bounds2D offsets = new Bounds2D();
        // The outline is taken at em size 10 and each point is divided by 10 below, so coordinates
        // end up in ems.
        PathGeometry pg = typeface.GetGlyphOutline((ushort)gid, smallSize, scale) as PathGeometry;

        List<List<Double2>> outlines = new List<List<Double2>>();
        double tolerance = 0.003;
        double toleranceistance = tolerance;
        // Flattening with a relative tolerance turns curves into polylines, which is why any other
        // segment type is rejected below.
        foreach (PathFigure figure in pg.GetFlattenedPathGeometry(toleranceistance, ToleranceType.Relative).Figures)
        {
            List<Double2> curvePts = new List<Double2>();
            Double2 start = new Double2(figure.StartPoint.X / smallSize, figure.StartPoint.Y / smallSize);
            curvePts.Add(start);
            foreach (PathSegment segment in figure.Segments)
            {
                PolyLineSegment lines = segment as PolyLineSegment;
                if (lines == null)
                {
                    throw new Exception("Unexpected shape");
                }
                foreach (Point point in lines.Points)
                {
                    Double2 ptfont = new Double2(point.X / smallSize, point.Y / smallSize);
                    curvePts.Add(ptfont);
                    // The bounds include only segment points, not figure start points, and feed
                    // the bearing and baseline shifts applied afterwards.
                    offsets.ExpandToInclude(ptfont);
                }
            }
            outlines.Add(curvePts);
        }
        result = outlines;
        for (int j = 0; j < result.Count; j++)
        {
            for (int i = 0; i < result[j].Count; i++)
            {
                result[j][i] = new Double2(
                    ApplyLeftSideBearing(result[j][i].X, gid, offsets)
                    , ApplyBaselineOffset(result[j][i].Y, gid, offsets)
                );
            }
        }
        return result;
    }
    public ComparisonKind ReadHeader()
    {
        return ComparisonKind.Horizontal;
    }
    public bool IsEmpty()
    {
        GlyphTypeface gt = typeface;

        // Reports italic and oblique faces as true; IsValid likewise treats bold or heavier as
        // true.
        if (gt.Style == FontStyles.Italic || gt.Style == FontStyles.Oblique)
        {
            return true;
        }
        return false;
    }
    public bool IsValid()
    {
        return typeface.Weight >= FontWeights.Bold;
    }
    public bool TryResolve(Glyph text, out string characters)
    {
        characters = string.Empty;
        if (text.IsGrouped)
        {
            for (int j = 0; j < text.ChannelIds.Count; j++)
            {
                int expected = text.ChannelIds[j];
                // FirstOrDefault returns a pair whose Value is 0 when no entry matches, so a
                // channel id of 0 always passes.
                if (typeface.CharacterToGlyphMap.FirstOrDefault(cglyph => cglyph.Value == expected).Value != expected)
                {
                    return false;
                }
            }
        }
        else
        {
            // Blank lines are skipped, but in other lines every character, including a trailing
            // '\r', must be mapped.
            foreach (string line in text.Label.Split('\n'))
            {
                if (line.Trim() != string.Empty)
                {
                    for (int i = 0; i < line.Length; i++)
                    {
                        char c = line[i];
                        ushort index;
                        if (!typeface.CharacterToGlyphMap.TryGetValue(c, out index))
                        {
                            return false;
                        }
                    }
                }
            }
        }

        return true;
    }
    public Uri GetFontUri()
    {
        return typeface.FontUri;
    }
    public Stream GetFontStream()
    {
        return typeface.GetFontStream();
    }

    private sealed partial class TempFontPackage : IDisposable
    {
        private static int packageCount;
        private readonly Uri packageUri;
        private readonly Package package;
        private int partCount;

        public Uri AddStream(Stream stream)
        {
            // Uses a fixed content type for font data.
            return AddStream(stream, StringResolver.Decode(344106005));
        }
        public Uri AddStream(Stream stream, string contentType)
        {
            string prefix = StringResolver.Decode(344106038);
            // The instance counter names parts in sequence: the second stream added gets the
            // prefix followed by "2".
            int partIndex = partCount + 1;
            partCount = partIndex;
            Uri partUri = new Uri(prefix + partIndex.ToString(), UriKind.Relative);
            using (Stream partStream = package.CreatePart(partUri, contentType).GetStream())
            {
                CopyStream(stream, partStream);
            }
            // Returns a pack URI combining the package and part so WPF can resolve it; DeletePart
            // turns it back into the part URI.
            return PackUriHelper.Create(packageUri, partUri);
        }
        public void DeletePart(Uri uri)
        {
            package.DeletePart(PackUriHelper.GetPartUri(uri));
        }
        public void Dispose()
        {
            // The package is removed from the process-wide store before being closed so its URI no
            // longer resolves.
            PackageStore.RemovePackage(packageUri);
            package.Close();
        }
        private static void CopyStream(Stream source, Stream target)
        {
            byte[] buffer = new byte[4096];
            int read;
            // Copies from the source's current position until Read returns 0.
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                target.Write(buffer, 0, read);
            }
        }
    }
}
