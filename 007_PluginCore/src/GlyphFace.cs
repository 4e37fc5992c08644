/*
 * Wraps a WPF GlyphTypeface to answer IGeometryService queries: character-to-glyph lookup,
 * em-relative metrics, black boxes, flattened outlines, style flags and whether text is covered by
 * the font. A face comes from an existing typeface, a font URI, or raw font bytes, which the
 * nested FontPackage holds briefly as a package part so the typeface can load them by pack URI.
 * GetGlyphContours flattens an outline, gathers its bounds, then re-bases every point with
 * AdjustLeftBearing and AdjustBaselineOffset. Kerning is reported as zero and embedding as
 * allowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed partial class GlyphFace : IGeometryService, IDisposable
{
    private GlyphTypeface glyphTypeface;

    internal GlyphFace(GlyphTypeface defaultTypeface) => this.glyphTypeface = defaultTypeface;

    internal GlyphFace(Uri uri, FontStyleSimulation styleSimulation) => this.glyphTypeface = new GlyphTypeface(uri, (StyleSimulations)styleSimulation);

    internal GlyphFace(byte[] fontStream, FontStyleSimulation styleSimulation)
    {
        // The bytes become a part of a temporary package so GlyphTypeface can open them by pack
        // URI; the part is deleted once the typeface is built, and the package is disposed when
        // the using block ends.
        using (GlyphFace.FontPackage fontPackage = new GlyphFace.FontPackage())
        {
            using (MemoryStream stream = new MemoryStream(fontStream))
            {
                Uri uri = fontPackage.SavePart((Stream)stream);
                this.glyphTypeface = new GlyphTypeface(uri, (StyleSimulations)styleSimulation);
                fontPackage.DeletePart(uri);
            }
        }
    }

    internal bool CanEmbed() => true;

    public void Dispose()
    {
        // The typeface keeps no stream open and is not disposable, so the reference to it is all
        // there is to release.
        this.glyphTypeface = null;
    }

    /// <summary>
    /// Shifts x so the box's dgg X lands on the left side bearing, in em units: x 0.30, dgg.X 0.05,
    /// bearing 0.10 gives 0.35.
    /// </summary>
    protected double AdjustLeftBearing(double nominalXPosition, uint index, Bounds2D metrics)
    {
        return nominalXPosition - metrics.dgg.X + this.glyphTypeface.LeftSideBearings[(ushort)index];
    }

    /// <summary>
    /// Mirrors y inside the box and lowers it by the baseline-to-black-box-bottom distance: dgj().Y
    /// 0.70, dgg.Y 0, y 0.20, distance 0.10 gives 0.40.
    /// </summary>
    protected double AdjustBaselineOffset(double nominalYPosition, uint index, Bounds2D metrics)
    {
        return metrics.dgj().Y - (nominalYPosition - metrics.dgg.Y) - this.glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)index];
    }

    public double GetHeight() => this.glyphTypeface.Height;

    /// <summary>
    /// Looks up single UTF-16 code units; an unmapped character leaves the out value at 0, so glyph
    /// 0 is returned.
    /// </summary>
    public uint GetGlyphIndex(char m)
    {
        ushort glyphIndex;
        this.glyphTypeface.CharacterToGlyphMap.TryGetValue((int)m, out glyphIndex);
        return glyphIndex;
    }

    public double GetAdvanceWidth(uint k) => this.glyphTypeface.AdvanceWidths[(ushort)k];

    /// <summary>
    /// Linear reverse scan: the first character mapped to the glyph wins, and an unused glyph
    /// yields the default pair's character 0.
    /// </summary>
    public char __n33e1a0a0091f89f4cfde0acf(uint glyphIndex)
    {
        return (char)this.glyphTypeface.CharacterToGlyphMap.FirstOrDefault<KeyValuePair<int, ushort>>((Func<KeyValuePair<int, ushort>, bool>)(p => (uint)p.Value == glyphIndex)).Key;
    }

    public double GetKerning(uint el, uint e20) => 0.0;

    public double GetBlackBoxBottom(uint l) => this.glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)l];

    public Bounds2D GetGlyphOutline(uint f) => this.GetGlyphBox((ushort)f);

    /// <summary>
    /// Builds the black box in em units with y up from the baseline: bottom is the negated distance
    /// below it, top adds advance height less top and bottom bearings; with width 0.6 and side
    /// bearings 0.05, x runs 0.05 to 0.55.
    /// </summary>
    protected Bounds2D GetGlyphBox(ushort glyphIndex)
    {
        Bounds2D jlVar = new Bounds2D();
        double num1 = -this.glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[glyphIndex];
        double num2 = num1 + this.glyphTypeface.AdvanceHeights[glyphIndex] - this.glyphTypeface.BottomSideBearings[glyphIndex] - this.glyphTypeface.TopSideBearings[glyphIndex];
        jlVar.dgm(new Vector2D2(this.glyphTypeface.LeftSideBearings[glyphIndex], num1));
        jlVar.dgm(new Vector2D2((double)this.glyphTypeface.AdvanceWidths[glyphIndex] - this.glyphTypeface.RightSideBearings[glyphIndex], num2));
        return jlVar;
    }

    /// <summary>
    /// Blank text counts as covered; otherwise every character, spaces included, must be mapped,
    /// and remainingText stays empty.
    /// </summary>
    public bool __n6fd4d29b502dfbe019064360(string text, out string remainingText)
    {
        remainingText = string.Empty;
        if (text.Trim() == string.Empty)
            return true;
        for (int index = 0; index < text.Length; ++index)
        {
            if (!this.glyphTypeface.CharacterToGlyphMap.ContainsKey((int)text[index]))
                return false;
        }
        return true;
    }

    public void __n25a186bd3beff72e2e7ab0fa(uint u, int[] numArray)
    {
        // Skips when there is no typeface or name collection; only a matching family name, u of 49
        // and weight exactly Bold together set the ninth slot to 10.
        ICollection<string> values = this.glyphTypeface?.FamilyNames?.Values;
        if (values != null && this.glyphTypeface.FamilyNames.Values.ToList<string>().Contains(ResourceDecoder.GetString(1125822518)) && u == 49U && this.glyphTypeface.Weight == FontWeights.Bold)
            numArray[8] = 10;
    }

    public List<List<Vector2D2>> GetGlyphContours(uint f)
    {
        List<List<Vector2D2>> pbListList = new List<List<Vector2D2>>();
        // The outline is taken at em size 10 with no hinting size, flattened at relative tolerance
        // 0.003, and divided by 10 again, so (3.0, -5.0) becomes (0.3, -0.5).
        double num1 = 10.0;
        double num2 = 0.003;
        double num3 = 0.0;
        Bounds2D jlVar = new Bounds2D();
        if (!(this.glyphTypeface.GetGlyphOutline((ushort)f, num1, num3) is PathGeometry pathGeometry))
            return pbListList;
        foreach (PathFigure figure1 in pathGeometry.GetFlattenedPathGeometry(num2, ToleranceType.Relative).Figures)
        {
            List<Vector2D2> source2 = new List<Vector2D2>();
            source2.Add(new Vector2D2(figure1.StartPoint.X / num1, figure1.StartPoint.Y / num1));
            foreach (PathSegment segment in figure1.Segments)
            {
                if (!(segment is PolyLineSegment polyLineSegment))
                    throw new Exception(ResourceDecoder.GetString(1125822511));
                foreach (Point point in polyLineSegment.Points)
                {
                    Vector2D2 pbVar = new Vector2D2(point.X / num1, point.Y / num1);
                    source2.Add(pbVar);
                    // Bounds gather segment points only and are complete after all figures are
                    // read, hence the separate adjustment pass.
                    jlVar.dgm(pbVar);
                }
            }
            pbListList.Add(source2);
        }
        foreach (List<Vector2D2> pbList in pbListList)
        {
            for (int index = 0; index < pbList.Count; ++index)
                pbList[index] = new Vector2D2(this.AdjustLeftBearing(pbList[index].X, f, jlVar), this.AdjustBaselineOffset(pbList[index].Y, f, jlVar));
        }
        return pbListList;
    }

    public FontKind GetKindCode() => FontKind.Windows;

    public bool IsItalic()
    {
        return this.glyphTypeface.Style == FontStyles.Italic || this.glyphTypeface.Style == FontStyles.Oblique;
    }

    public bool IsBold() => this.glyphTypeface.Weight >= FontWeights.Bold;

    public bool __n6fd4d29b502dfbe019064360(CharacterSource hashableString, out string remainingString)
    {
        remainingString = string.Empty;
        // Here geu holds glyph indices that must each be the glyph of some mapped character; a
        // missing one reads as the default pair, so index 0 always passes.
        if (hashableString.gez)
        {
            for (int index = 0; index < hashableString.geu.Count; ++index)
            {
                int code = hashableString.geu[index];
                if ((int)this.glyphTypeface.CharacterToGlyphMap.FirstOrDefault<KeyValuePair<int, ushort>>((Func<KeyValuePair<int, ushort>, bool>)(p => (int)p.Value == code)).Value != code)
                    return false;
            }
        }
        else
        {
            // Blank lines and the newline separators are exempt, but every other character, even a
            // carriage return on a non-blank line, must be mapped.
            foreach (string text in hashableString.ges.Split('\n'))
            {
                if (!(text.Trim() == string.Empty))
                {
                    for (int index = 0; index < text.Length; ++index)
                    {
                        char key = text[index];
                        if (!this.glyphTypeface.CharacterToGlyphMap.ContainsKey((int)key))
                            return false;
                    }
                }
            }
        }
        return true;
    }

    public Uri GetFontUri() => this.glyphTypeface.FontUri;

    public Stream OpenFontStream() => this.glyphTypeface.GetFontStream();

    private sealed partial class FontPackage : IDisposable
    {
        private static int instanceCount;
        private readonly Uri packageUri;
        private readonly Package package;
        private int partCount;

        public Uri SavePart(Stream fontStream) => this.SavePartNamed(fontStream, ResourceDecoder.GetString(1125822563));

        public Uri SavePartNamed(Stream fontStream, string fontMimeType)
        {
            this.partCount = this.partCount + 1;
            Uri uri1 = new Uri(ResourceDecoder.GetString(1125822468) + this.partCount.ToString(), UriKind.Relative);
            Uri uri2 = uri1;
            using (Stream stream = this.package.CreatePart(uri1, fontMimeType).GetStream())
                GlyphFace.FontPackage.CopyStream(fontStream, stream);
            return PackUriHelper.Create(this.packageUri, uri2);
        }

        public void DeletePart(Uri fontPackageUri) => this.package.DeletePart(PackUriHelper.GetPartUri(fontPackageUri));

        public void Dispose()
        {
            // Removing the package from PackageStore before closing stops its pack URIs resolving
            // to it.
            PackageStore.RemovePackage(this.packageUri);
            this.package.Close();
        }

        private static void CopyStream(Stream source, Stream destination)
        {
            byte[] buffer = new byte[4096];
            int count;
            do
            {
                count = source.Read(buffer, 0, buffer.Length);
                destination.Write(buffer, 0, count);
            }
            while (count != 0);
        }
    }
}
