using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

/// <summary>
/// WPF のフォント面から字形データを導出する実装です。
/// </summary>
public sealed class GlyphTypefaceHolder : IDataGateway, IDisposable
{
    private System.Windows.Media.GlyphTypeface _sfGlyphTypeface;

    /// <summary>
    /// 対象の WPF フォント面を保持した字形データ構造を初期化します。
    /// </summary>
    /// <param name="sfGlyphTypeface">ベースとなる WPF フォント面</param>
    internal GlyphTypefaceHolder(System.Windows.Media.GlyphTypeface sfGlyphTypeface)
    {
        _sfGlyphTypeface = sfGlyphTypeface;
    }

    /// <summary>
    /// フォントファイルの URI から字形データ構造を初期化します。
    /// </summary>
    /// <param name="fontUri">フォントファイルの URI</param>
    /// <param name="styleSimulations">スタイルシミュレーションの設定</param>
    internal GlyphTypefaceHolder(Uri fontUri, FontOptions styleSimulations)
    {
        // FontOptions is cast straight to StyleSimulations, so its numeric values must line up
        // with that enum.
        _sfGlyphTypeface = new System.Windows.Media.GlyphTypeface(fontUri, (StyleSimulations)styleSimulations);
    }

    /// <summary>
    /// 由来が <c>byte[]</c> のフォントデータから字形データ構造を初期化します。
    /// <see cref="System.Windows.Media.GlyphTypeface"/> では入力 <c>byte[]</c> を受け付けないため、パックから改めてストリームを取得します。
    /// </summary>
    /// <param name="from">由来となる <c>byte[]</c></param>
    /// <param name="styleSimulations">スタイルシミュレーションの設定</param>
    internal GlyphTypefaceHolder(byte[] from, FontOptions styleSimulations)
    {
        // The temporary package has to outlive the GlyphTypeface construction, because the
        // typeface is built from the part's pack URI and not from the bytes themselves.
        using (var pk = new TemporaryFontPackage())
        using (var ms = new MemoryStream(from))
        {
            var u = pk.SaveStreamAsPart(ms);
            _sfGlyphTypeface = new System.Windows.Media.GlyphTypeface(u, (StyleSimulations)styleSimulations);
            // The part is deleted while the package is still open, and the package is then
            // unregistered and closed when the using block ends.
            pk.DeletePart(u);
        }
    }

    /// <summary>
    /// 利用可能かどうかを返します。
    /// </summary>
    /// <returns>常に <c>true</c></returns>
    internal bool IsAvailable()
    {
        return true;
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        // The typeface keeps no stream open and is not disposable, so the reference to it is all
        // there is to release.
        _sfGlyphTypeface = null;
    }

    /// <inheritdoc/>
    protected double AdjustGlyphX(double xPosition, uint character, BoundingBox fontMetricsService)
    {
        // Shifts X so the box's lower-left X lands on the glyph's left side bearing.
        return xPosition - fontMetricsService.BoundingBoxLowerLeft.X
            + _sfGlyphTypeface.LeftSideBearings[(ushort)character];
    }

    /// <inheritdoc/>
    protected double AdjustGlyphY(double yPosition, uint character, BoundingBox bbox)
    {
        // This flips Y from screen (down) to drawing (up) within the box height and then shifts
        // it by the glyph's baseline-to-bottom distance. For example, with an upper Y of 0.7, a
        // lower Y of -0.2 and an input of 0.1, the result is 0.9 - 0.3 = 0.6, less that distance.
        return bbox.GetBoundingBoxUpperRight().Y - bbox.BoundingBoxLowerLeft.Y - (yPosition - bbox.BoundingBoxLowerLeft.Y)
            - _sfGlyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)character];
    }

    /// <inheritdoc/>
    public double GetDesignUnitsPerEm()
    {
        return _sfGlyphTypeface.Height;
    }

    /// <inheritdoc/>
    public uint GetIndexOf(char unicode)
    {
        // When the character is not mapped, TryGetValue leaves glyphIndex at 0, so an unmapped
        // character gives index 0.
        _sfGlyphTypeface.CharacterToGlyphMap.TryGetValue(unicode, out var glyphIndex);
        return glyphIndex;
    }

    /// <inheritdoc/>
    public double GetGlyphAdvanceWidth(uint glyphIndex)
    {
        return _sfGlyphTypeface.AdvanceWidths[(ushort)glyphIndex];
    }

    /// <summary>
    /// Returns the unicode character.
    /// </summary>
    public char GetCharAt(uint glyphIndex)
    {
        var t = new GlyphIndexMatcher();
        t.targetGlyphIndex = glyphIndex;
        // This is a linear scan of the whole character map. If no entry matches, FirstOrDefault
        // yields the default pair, whose Key 0 casts to '\0'. If several characters share the
        // glyph, the first one in map order wins.
        return (char)this._sfGlyphTypeface.CharacterToGlyphMap.FirstOrDefault(t.MatchesIndex).Key;
    }

    /// <inheritdoc/>
    public double GetRange(uint glyphIndex, uint previousGlyphIndex)
    {
        return 0;
    }

    /// <inheritdoc/>
    public double GetScore(uint glyphIndex)
    {
        return _sfGlyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)glyphIndex];
    }

    /// <inheritdoc/>
    public BoundingBox GetItemAt(uint glyphIndex)
    {
        return GetGlyphBox((ushort)glyphIndex);
    }

    /// <summary>
    /// Returns a summary containing the glyph metrics for a given glyph index.
    /// </summary>
    /// <param name="glyphIndex">Glyph index to retrieve metrics for.</param>
    /// <returns>Summary containing the glyph metrics.</returns>
    protected BoundingBox GetGlyphBox(ushort glyphIndex)
    {
        // lower left origin
        var lowerY = -_sfGlyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[glyphIndex];
        // The box height is the advance height less the top and bottom side bearings, measured up
        // from the black-box bottom.
        var upperY = lowerY + _sfGlyphTypeface.AdvanceHeights[glyphIndex] - _sfGlyphTypeface.BottomSideBearings[glyphIndex]
            - _sfGlyphTypeface.TopSideBearings[glyphIndex];

        var result = new BoundingBox();
        result.ExpandToInclude(new BuildOptions(_sfGlyphTypeface.LeftSideBearings[glyphIndex], lowerY));
        result.ExpandToInclude(new BuildOptions(_sfGlyphTypeface.AdvanceWidths[glyphIndex] - _sfGlyphTypeface.RightSideBearings[glyphIndex], upperY));

        return result;
    }

    /// <inheritdoc/>
    public bool TryGetName(string text, out string missingCharacters)
    {
        // This is set to empty on every path, so callers never receive a list of the missing
        // characters.
        missingCharacters = string.Empty;

        // Text that is empty or only whitespace counts as drawable before any lookup is made. Null
        // text throws here.
        if (text.Trim() == string.Empty)
        {
            return true;
        }

        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (!_sfGlyphTypeface.CharacterToGlyphMap.TryGetValue(c, out var glyphIndex))
            {
                // The loop stops at the first unmapped character, and missingCharacters is still
                // empty when it returns.
                return false;
            }
        }

        return true;
    }

    /// <inheritdoc/>
    public void Fill(uint glyphIndex, int[] values)
    {
        if (_sfGlyphTypeface?.FamilyNames?.Values?.ToList().Contains(ResourceStrings.GetString(446016244)) == true
            && glyphIndex == 49 && _sfGlyphTypeface.Weight == FontWeights.Bold)
        {
            values[8] = 10;
        }
    }

    /// <inheritdoc/>
    public List<List<BuildOptions>> GetGroups(uint glyphIndex)
    {
        var result = new List<List<BuildOptions>>();

        const double glyphSize = 10;
        const double baselineX = 0;
        var metrics = new BoundingBox();

        // The outline is requested at an em size of 10 and every point is then divided by 10, so
        // the contours come out in em units. For example, an outline X of 4.2 becomes 0.42.
        var geometry = this._sfGlyphTypeface.GetGlyphOutline((ushort)glyphIndex, glyphSize, baselineX) as PathGeometry;

        const double tolerance = 0.003;
        // Flattening with a relative tolerance turns every curve into line segments. That is why
        // only PolyLineSegment is handled below, and any other segment type throws.
        foreach (var figure in geometry.GetFlattenedPathGeometry(tolerance, ToleranceType.Relative).Figures)
        {
            var contour = new List<BuildOptions>();

            var startPoint = figure.StartPoint;
            // The start point is added to the contour but not passed to metrics, so only the
            // segment points shape the box used for adjustment.
            contour.Add(new BuildOptions(startPoint.X / glyphSize, startPoint.Y / glyphSize));

            foreach (var segment in figure.Segments)
            {
                var polySegment = segment as PolyLineSegment;
                if (polySegment == null)
                {
                    // A single segment of an unexpected type fails the whole glyph, and no partial
                    // contours are returned.
                    throw new Exception($"Segment type {segment.GetType()} is not supported");
                }

                foreach (var point in polySegment.Points)
                {
                    var p = new BuildOptions(point.X / glyphSize, point.Y / glyphSize);

                    contour.Add(p);
                    metrics.ExpandToInclude(p);
                }
            }

            result.Add(contour);
        }

        // Adjustment runs only after every contour has been read, because metrics must already
        // hold the points from all figures.
        for (var i = 0; i < result.Count; i++)
        {
            for (var j = 0; j < result[i].Count; j++)
            {
                result[i][j] = new BuildOptions(
                    AdjustGlyphX(result[i][j].X, glyphIndex, metrics),
                    AdjustGlyphY(result[i][j].Y, glyphIndex, metrics)
                );
            }
        }

        return result;
    }

    /// <inheritdoc/>
    public EmbeddingPermission GetSession()
    {
        return EmbeddingPermission.Installable;
    }

    /// <inheritdoc/>
    public bool IsReady()
    {
        return _sfGlyphTypeface.Style == FontStyles.Italic
            || _sfGlyphTypeface.Style == FontStyles.Oblique;
    }

    /// <inheritdoc/>
    public bool IsConnected() => _sfGlyphTypeface.Weight >= FontWeights.Bold;

    /// <summary>
    /// Returns whether the text can be displayed with this typeface.
    /// </summary>
    /// <param name="text">Text to check. Blank lines are skipped.</param>
    /// <param name="missingCharacters">Missing characters.</param>
    /// <returns>True if the text can be converted, otherwise false.</returns>
    public bool TryGetName(LocalizedName text, out string missingCharacters)
    {
        missingCharacters = string.Empty;

        if (text.IsBreak)
        {
            // Each break value must appear as a glyph index somewhere in the map, and the first
            // one that does not causes a return of false.
            for (var i = 0; i < text.Breaks.Count; i++)
            {
                var matcher = new GlyphValueMatcher();
                matcher.expectedValue = text.Breaks[i];
                // If no map entry holds the expected glyph value, this yields the default pair
                // with Value 0.
                var glyph = _sfGlyphTypeface.CharacterToGlyphMap
                    .FirstOrDefault(matcher.MatchesValue);
                if (glyph.Value != matcher.expectedValue)
                {
                    return false;
                }
            }
        }
        else
        {
            // Lines are split on '\n' only. A line that is not blank is checked untrimmed, so its
            // surrounding spaces and any trailing '\r' must also be mapped.
            var lines = text.Value.Split('\n');
            foreach (var line in lines)
            {
                var trimed = line.Trim();
                // Blank lines are skipped, so text made only of blank lines returns true.
                if (trimed == string.Empty)
                {
                    continue;
                }

                for (var i = 0; i < line.Length; i++)
                {
                    var c = line[i];
                    if (!_sfGlyphTypeface.CharacterToGlyphMap.TryGetValue(c, out var glyphIndex))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// フォントの URI を返します。
    /// </summary>
    /// <returns>フォントの URI</returns>
    public Uri GetFontUri()
    {
        return _sfGlyphTypeface.FontUri;
    }

    /// <summary>
    /// フォント用ストリームを返します。
    /// </summary>
    /// <returns>フォント用ストリーム</returns>
    public System.IO.Stream GetFontStream()
    {
        return _sfGlyphTypeface.GetFontStream();
    }

    /// <summary>
    /// 一時的なパックを使用後に開放する <see cref="Package"/> の管理用機能を保持します。
    /// </summary>
    private sealed class TemporaryFontPackage : IDisposable
    {
        private static int instanceCount;
        private readonly Uri baseUri;
        private readonly Package package;
        private int partCount;

        /// <summary>
        /// ストリーム <paramref name="from"/> をパックへ書き込んだ結果の URI を返します。
        /// </summary>
        /// <param name="from">書込み対象のストリーム</param>
        /// <returns>ストリーム <paramref name="from"/> に対応する URI</returns>
        public Uri SaveStreamAsPart(System.IO.Stream from)
        {
            const string contentType = "temp";
            return SaveStreamAsPart(from, contentType);
        }

        /// <summary>
        /// ストリーム <paramref name="from"/> をコンテンツタイプ <paramref name="contentType"/> 付きで
        /// パックへ書き込んだ結果の URI を返します。
        /// </summary>
        /// <param name="from">書込み対象のストリーム</param>
        /// <param name="contentType">パック内の部品のコンテンツタイプ</param>
        /// <returns>ストリーム <paramref name="from"/> に対応する URI</returns>
        public Uri SaveStreamAsPart(System.IO.Stream from, string contentType)
        {
            // partCount is incremented before use, so the first part is "/g_Item_F2_1" and each
            // later part in the same package gets a new name.
            var itemid = "/g_Item_F2_" + ++partCount;
            var itemuri = new Uri(itemid, UriKind.Relative);
            var partUri = itemuri;
            using (var ts = package.CreatePart(partUri, contentType).GetStream())
            {
                BinaryCopyTo(from, ts);
            }

            // The returned pack URI combines the package's base URI with the part URI, which is
            // the form the GlyphTypeface constructor is given.
            return PackUriHelper.Create(baseUri, partUri);
        }

        /// <summary>
        /// 一時的に作成したパック内の部品 <paramref name="uri"/> を削除します。
        /// </summary>
        public void DeletePart(Uri uri)
        {
            package.DeletePart(PackUriHelper.GetPartUri(uri));
        }

        /// <summary>
        /// パックを登録解除して閉じます。
        /// </summary>
        public void Dispose()
        {
            // The package is removed from PackageStore before it is closed, so its base URI no
            // longer resolves once disposal finishes.
            PackageStore.RemovePackage(baseUri);
            package.Close();
        }

        /// <summary>
        /// <paramref name="from"/> から <paramref name="to"/> にすべてのデータを複写します。
        /// </summary>
        /// <param name="from">コピー元ストリーム</param>
        /// <param name="to">コピー先ストリーム</param>
        private static void BinaryCopyTo(System.IO.Stream from, System.IO.Stream to)
        {
            // The copy goes through a fixed 4096-byte buffer, so the source is never read into
            // memory as a whole.
            var buffer = new byte[4096];
            int readSize;
            // Read returns 0 only at the end of the stream. Shorter reads are written using the
            // count actually read.
            while ((readSize = from.Read(buffer, 0, buffer.Length)) != 0)
            {
                to.Write(buffer, 0, readSize);
            }
        }
    }

    private sealed class GlyphValueMatcher
    {
        public int expectedValue;

        internal bool MatchesValue(KeyValuePair<int, ushort> c)
        {
            var u = c.Value;
            return u == this.expectedValue;
        }
    }

    private sealed class GlyphIndexMatcher
    {
        public uint targetGlyphIndex;

        internal bool MatchesIndex(KeyValuePair<int, ushort> c)
        {
            var u = c.Value;
            return u == this.targetGlyphIndex;
        }
    }
}
