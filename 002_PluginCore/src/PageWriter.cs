/*
 * Builds a line-based text description of drawing pages (fonts, images, pages, groups, arcs,
 * lines, filled regions and text) and passes it, with a few files that hold paths, to an
 * executable bundled beside the assembly. The caller first registers fonts with AddElements. It
 * then opens each page with BeginPage or a group with BeginGroup, sends elements through
 * DrawEntity, and closes with EndPage. Last, it calls SaveArchive or SaveNamedArchive, which run
 * Finish. Every record goes through one RowBuilder: drawing records are written in call order,
 * while font and image records are inserted at position numStyles, which rises with each insertion
 * so they keep their registration order. Font and image bytes are written into a per-instance
 * temporary folder whose paths appear in the records, and that folder is deleted once the tool has
 * run; RenderBitmap is a separate static path that asks the same tool to render a page and parses
 * the size it reports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SkiaSharp;

/// <summary>
/// The dictionaries and counters below carry font and image registrations across every page one
/// instance writes, so a font registered once serves all later pages.
/// </summary>
internal sealed class PageWriter
{
    // Paths and properties
    string inputModelPath; // The input model path
    string tempPath; // Where the files are
    bool success; // Bool indicator if the process was a success
    string settingsPath; // Where the finished archives are stored
    RenderOptions configuration; // Settings object

    /// <summary>
    /// Keys are Base64 MD5 hashes made by AddImage, so identical image bytes share one index and
    /// one file.
    /// </summary>
    Dictionary<string, int> materials = new Dictionary<string, int>(); // Index of each stored image by its hash
    /// <summary>
    /// Filled only for fonts the loader returned; for a key missing here DrawGlyph skips measuring
    /// and the bounds test.
    /// </summary>
    Dictionary<string, IIndexedTable> materialTypes = new Dictionary<string, IIndexedTable>(); // Metrics of each font by its key
    /// <summary>
    /// Indices run 0, 1, 2 in registration order because AddElements takes styles.Count as the next
    /// index; DrawGlyph throws on a key that is absent here.
    /// </summary>
    Dictionary<string, int> styles = new Dictionary<string, int>(); // Index of each font by its key
    /// <summary>
    /// Holds font indices, the same numbers stored in styles; WritePayload adds them and DrawGlyph
    /// checks them.
    /// </summary>
    HashSet<int> vertexColors = new HashSet<int>(); // Fonts whose text is shifted into the private range
    /// <summary>
    /// Guards the order of calls: BeginPage throws while it is set, and EndPage and AddLink throw
    /// while it is clear.
    /// </summary>
    bool canWriteGeom = false; // Is a page or group open
    /// <summary>
    /// numStyles is the insert position for font and image records and rises with each of them,
    /// while numMaterials counts only images and gives each its index.
    /// </summary>
    int numStyles, numMaterials; // Count of the inserted lines and of the stored images
    readonly FontLoader fontLoader = new FontLoader();
    RowBuilder writer; // The line writer
    /// <summary>
    /// BeginPage adds each page's offset values here, and Finish then adds configuration values
    /// under any key not yet present.
    /// </summary>
    Dictionary<string, string> pageValues = new Dictionary<string, string>(); // Values written at the end
    /// <summary>
    /// Applied in DrawGlyph only after the bounds test, so that test measures the unshrunk size.
    /// </summary>
    readonly double rx = 0.99088299933; // Shrink factor for text sizes
    /// <summary>
    /// Numbers the offset keys of each page in pageValues, starting at 1 for the first page.
    /// </summary>
    int numberOfMaterialsCreated = 1;

    /// <summary>
    /// Creates a new instance of the writer.
    /// </summary>
    /// <param name="path">The path of the source document.</param>
    /// <param name="config">The options specifying how the pages are written.</param>
    /// <param name="parentTempDir">An existing folder to store the temporary files, or null for the user's temp directory.</param>
    internal PageWriter(string path, RenderOptions config, string parentTempDir = null)
    {
        inputModelPath = path;
        // The random file name gives each instance its own subfolder beneath a fixed subfolder.
        tempPath = parentTempDir == null
            // Path is returned for current user temp folder
            ? Path.Combine(Path.GetTempPath(), StringResolver.Decode(344100424), Path.GetRandomFileName())
            // Path is returned inside the given parent folder
            : Path.Combine(parentTempDir, StringResolver.Decode(344100424), Path.GetRandomFileName());

        // If the random folder name already exists, delete and recreate it
        if (Directory.Exists(TempPath))
            Directory.Delete(TempPath, true);
        // CreateDirectory also creates the fixed parent folder when it is missing.
        Directory.CreateDirectory(TempPath);
        // Sets the configuration
        configuration = config;
        // Sets where the archives are kept
        settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringResolver.Decode(344100478));
        // Makes sure the folder exists
        Directory.CreateDirectory(SettingsPath);
        writer = new RowBuilder();
    }

    string InputModelPath { get { return inputModelPath; } }
    string TempPath { get { return tempPath; } }
    string SettingsPath { get { return settingsPath; } }
    RenderOptions Configuration { get { return configuration; } }

    // Makes a color opaque when it has no alpha
    int ColorAbgr(int color)
    {
        // Only a zero top byte counts as no alpha: 0x00336699 becomes 0xFF336699, while 0x80336699
        // shifts to -128 and is returned unchanged.
        if (color >> 24 != 0)
            return color;
        else
            return (int)(color | 0xff000000);
    }

    // Shifts each char into the 0xF000 private use range
    private string ReplaceKeyWithunicodeString(string s)
    {
        // 'A' (0x41) becomes 0xF041; the same shift is applied to a font's character list in
        // WritePayload and to its text in DrawGlyph, so the two match.
        return new string(s.Select(x => (char)(0xf000 | x)).ToArray());;
    }

    // Shifts each code into the 0xF000 private use range
    private List<UInt16> ReplaceKeyWithunicode(string s)
    {
        return (s.Select(x => (UInt16)(0xf000 | x))).ToList();
    }
    private List<UInt16> ReplaceKeyWithunicode(List<UInt16> s)
    {
        return (s.Select(x => (UInt16)(0xf000 | x))).ToList();
    }

    /// <summary>
    /// Writes one font record, where label is the font name and tag is the concatenated text set in
    /// that font; the record holds the font file path, the face index, the flags and each distinct
    /// character.
    /// </summary>
    private void WritePayload(string label, int materialKey, byte[] bytes, string tag, bool isExternal, bool isVSB, FreeTypeFont adapter)
    {
        bool isVirtual = false;
        uint color = 0;
        bool isExternalStr = false;
        if (adapter != null)
        {
            // For a FreeType font the face index goes into the slot held by color; otherwise that
            // slot is 0.
            color = (uint)adapter.GetFaceIndex();
            // A font with a Unicode cmap has its characters shifted into 0xF000 and its index put
            // into vertexColors, so DrawGlyph shifts that font's text the same way.
            if (adapter.HasUnicodeCmap())
            {
                tag = ReplaceKeyWithunicodeString(tag);
                vertexColors.Add(materialKey);
                isVirtual = true;
            }
        }

        // States the path to the font's temp file
        string fileName = Path.Combine(TempPath, materialKey.ToString() + StringResolver.Decode(344067053));
        // Each distinct character is kept once and formatted from its UInt16 code, so the text
        // "aab" yields entries only for 'a' and 'b'.
        var labelName = new string(tag.Distinct().ToArray())
            .Select(name => string.Format(StringResolver.Decode(344100446), Convert.ToUInt16(name)))
            .ToList();
        // Fonts looked up by name arrive with no bytes, so no file is written, though the record
        // still carries the path.
        if (bytes.Any())
        {
            File.WriteAllBytes(fileName, bytes);
        }
        // The record is inserted at numStyles inside Save and Restore; the caller then increments
        // numStyles so the next font or image lands after this one.
        writer.Save().Write(StringResolver.Decode(344107028)).Write(materialKey).Write(isExternalStr).Write(color)
            .Write(fileName).Write(label).Write(isExternal).Write(isVSB).Write(isVirtual).Write(labelName)
            .InsertLineAt(numStyles).Restore();
    }

    // Key under which a font is registered
    private string FontKey(string name, bool hidden, bool locked)
    {
        // The flags join the key through bool.ToString, so name "Sans" with hidden false and
        // locked true gives "SansFalseTrue", and the same name with other flags becomes a separate
        // font.
        return name + hidden.ToString() + locked.ToString();
    }

    private string FontKey(Glyph glyph)
    {
        return FontKey(glyph.Note, glyph.IsHidden, glyph.IsLocked);
    }

    /// <summary>
    /// Stores an image once and returns its index.
    /// </summary>
    private int AddImage(byte[] data)
    {
        // Deduplication works by content: bytes seen before return the earlier index without
        // writing another file or record.
        string hash = HashUtility.ComputeMd5Base64(data);
        int existing;
        if (materials.TryGetValue(hash, out existing))
        {
            return existing;
        }

        using (MemoryStream stream = new MemoryStream(data))
        {
            // Create returns null for data it cannot recognise, and such data is stored unchanged.
            SKCodec codec = SKCodec.Create(stream);
            // Formats other than PNG and JPEG are re-encoded
            if (codec != null && codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg)
            {
                // Formats other than PNG and JPEG, such as BMP or GIF, are decoded and re-encoded
                // in SKImage.Encode's default format before storing.
                using (SKBitmap bitmap = SKBitmap.Decode(data))
                using (SKImage image = SKImage.FromBitmap(bitmap))
                using (SKData encoded = image.Encode())
                {
                    data = encoded.ToArray();
                }
            }
        }

        // The random file name sits in the temp folder and is deleted with that folder after the
        // save.
        string imagePath = Path.Combine(TempPath, Path.GetRandomFileName());
        File.WriteAllBytes(imagePath, data);
        // The index is taken before the counters rise, so the first image gets 0 and the second
        // gets 1.
        int imageIndex = numMaterials;
        writer.Save().Write(StringResolver.Decode(344108743)).Write(imageIndex).Write(imagePath).InsertLineAt(numStyles).Restore();
        // numStyles rises as well because the image record was inserted at that position, just
        // like a font record.
        materials.Add(hash, numMaterials);
        numStyles++;
        numMaterials++;
        return imageIndex;
    }

    /// <summary>
    /// Channels are truncated, not rounded: color (1, 0.5, 0) with alpha 1 gives 255, 127, 0 and
    /// 255, that is 0xFF7F0000, and the alpha shift sets the sign bit of the int.
    /// </summary>
    private int ToArgb(Vector3D color, double alpha)
    {
        int red = (int)(color.X * 255d);
        int green = (int)(color.Y * 255d);
        int blue = (int)(color.Z * 255d);
        int opacity = (int)(alpha * 255d);
        return (red << 16) + (green << 8) + blue + (opacity << 24);
    }

    /// <summary>
    /// Alpha is dropped and each byte maps back to 0..1, so 0xFF7F0000 gives (1, 0.498, 0); a round
    /// trip through ToArgb therefore need not return the starting values.
    /// </summary>
    private Vector3D FromArgb(int color)
    {
        double blue = color & 255;
        double green = color >> 8 & 255;
        return new Vector3D((color >> 16 & 255) / 255d, green / 255d, blue / 255d);
    }

    /// <summary>
    /// Sets the same open flag as BeginPage, so EndPage closes a group as well and BeginPage
    /// refuses while a group is open.
    /// </summary>
    public void BeginGroup(uint id, AffineTransform transform)
    {
        writer.Write(StringResolver.Decode(344100484)).Write(id).Write(transform).FinishLine();
        canWriteGeom = true;
    }

    /// <summary>
    /// Works only while a page or group is open and throws InvalidOperationException otherwise.
    /// </summary>
    public void AddLink(Double2 from, Double2 to)
    {
        if (!canWriteGeom)
        {
            throw new InvalidOperationException(StringResolver.Decode(344100534));
        }
        writer.Write(StringResolver.Decode(344100548)).Write(from).Write(to).FinishLine();
    }

    public void BeginPage(MovableShape page, double scale)
    {
        // A page or group still open makes this throw, so each page must be closed with EndPage
        // before the next one starts.
        if (canWriteGeom)
        {
            throw new InvalidOperationException(StringResolver.Decode(344100605));
        }

        int order = page.GetSortOrder();
        // The start point goes to millimetres and is divided by 1000, so 2500 mm gives x = 2.5
        // and, after truncation, origin.X = 2.
        double x = MathUtil.PointsToMm(page.GetStartPoint().X) / 1000d;
        double y = MathUtil.PointsToMm(page.GetStartPoint().Y) / 1000d;
        Double2 origin = new Double2(Math.Truncate(x), Math.Truncate(y));
        // With scale 1 the whole part 2 multiplies the configured offset, giving 2 * offset; the
        // result is stored in pageValues for Finish.
        double offsetX = (int)Math.Truncate(x * scale) * Configuration.GetOffset();
        double offsetY = (int)Math.Truncate(y * scale) * Configuration.GetOffset();

        // Moves the page back to the origin of its sheet
        Double2 shift = new Double2(MathUtil.MmToPoints(origin.X) * 1000d, MathUtil.MmToPoints(origin.Y) * 1000d);
        // The shift for origin 2 is MmToPoints(2) * 1000, the points for 2000 mm, which moves the
        // start to 500 mm; start and end below are read after this move.
        page.Translate(-shift);

        AffineTransform trail = page.GetTrail();
        Double2 start = new Double2(page.GetStartPoint().X, page.GetStartPoint().Y);
        Double2 end = new Double2(page.GetEndPoint().X, page.GetEndPoint().Y);
        // A page without an extent writes zero for min and max and false for hasExtent.
        bool hasExtent = page.GetExtent() != null;
        Double2 min = Double2.Zero();
        Double2 max = Double2.Zero();
        if (hasExtent)
        {
            min = page.GetExtent().Min;
            max = page.GetExtent().Max;
        }

        // Dictionary.Add throws on a key that is already present; the counter below numbers the
        // keys, and the first page uses 1.
        pageValues.Add(string.Format(StringResolver.Decode(344100126), numberOfMaterialsCreated), offsetX.ToString());
        pageValues.Add(string.Format(StringResolver.Decode(344100144), numberOfMaterialsCreated), offsetY.ToString());
        numberOfMaterialsCreated++;
        writer.Write(StringResolver.Decode(344100138)).Write(start).Write(end).Write(order).Write(Configuration.GetOffset())
            .Write(trail).Write(hasExtent).Write(min).Write(max).FinishLine();
        canWriteGeom = true;
    }

    public void EndPage()
    {
        if (!canWriteGeom)
        {
            throw new InvalidOperationException(StringResolver.Decode(344100180));
        }
        // Writes a fixed closing record and clears the flag so the next BeginPage is allowed.
        writer.Write(StringResolver.Decode(344100172)).FinishLine();
        canWriteGeom = false;
    }

    /// <summary>
    /// Closes the open page and returns the written text.
    /// </summary>
    public string Finish(bool reset)
    {
        // A page or group left open is closed first, so the text never ends inside one.
        if (canWriteGeom)
        {
            EndPage();
        }
        if (reset)
        {
            // With reset, writer.Reset runs and a fixed record is written before the values
            // record.
            writer.Reset().Write(StringResolver.Decode(344100222)).FinishLine();
        }
        // Page offsets added in BeginPage take precedence over configuration values that use the
        // same key.
        foreach (KeyValuePair<string, string> pair in Configuration.GetValues())
        {
            if (pageValues.ContainsKey(pair.Key))
            {
                continue;
            }
            pageValues.Add(pair.Key, pair.Value);
        }
        // All values go out together in one final record, and the complete text is returned.
        writer.Write(StringResolver.Decode(344100202)).Write(pageValues).FinishLine();
        return writer.ToText();
    }

    public void DrawEntity(SheetElement element, AffineTransform transform, double scale, List<DrawingLoader.PageLink> links, Bounds2D bounds)
    {
        // links serve here only to bound the valid depths: an element at depth 0 needs at least
        // one link and one at depth 3 needs four, and any other element is skipped silently.
        if (element.Depth < 0 || element.Depth > links.Count - 1)
        {
            return;
        }

        ArcShape arc = element as ArcShape;
        LineShape line = element as LineShape;
        MapRegion region = element as MapRegion;
        Glyph glyph = element as Glyph;
        // Types are tried in this order and the first match wins, so an element that casts to more
        // than one type is drawn as the earlier one.
        if (arc != null)
        {
            DrawArc(arc, transform, scale, bounds);
        }
        else if (line != null)
        {
            DrawLine(line, transform, scale);
        }
        else if (region != null)
        {
            DrawRegion(region, transform, scale);
        }
        else if (glyph != null)
        {
            DrawGlyph(glyph, transform, scale, bounds);
        }
        else if (element is NodeGroup)
        {
            // Children get the same transform and bounds, and each child's own depth is checked
            // again.
            foreach (SheetElement child in ((NodeGroup)element).Children)
            {
                DrawEntity(child, transform, scale, links, bounds);
            }
        }
        else if (element is EllipticArc)
        {
            // Draws the arc as a chain of line segments
            List<Double2> points = new List<Double2>();
            List<int> orders = new List<int>();
            ((EllipticArc)element).CollectGeometry(ref points, ref orders, new Bounds2D());
            // CollectGeometry fills points in pairs, one pair per segment, and the segment takes
            // orders[i] of its first point.
            for (int i = 0; i < points.Count; i += 2)
            {
                // The segment keeps the arc's depth so it passes the depth check; it then reaches
                // DrawLine, which does not test bounds.
                LineShape segment = new LineShape(points[i], points[i + 1], orders[i], element.Depth, null);
                DrawEntity(segment, transform, scale, links, bounds);
            }
        }
    }

    private void DrawArc(ArcShape arc, AffineTransform transform, double scale, Bounds2D bounds)
    {
        if (arc == null)
        {
            return;
        }
        // A point that IsNonFinite flags drops the whole arc.
        if (GeometryHelpers.IsNonFinite(arc.StartPoint) || GeometryHelpers.IsNonFinite(arc.Center) || GeometryHelpers.IsNonFinite(arc.EndPoint))
        {
            return;
        }

        // When the configuration is enabled every arc gets the single configured color, opaque;
        // otherwise the element's Order value serves as the color after ColorAbgr.
        int color = Configuration.GetIsEnabled() ? ToArgb(Configuration.GetOrigin(), 1d) : ColorAbgr(arc.Order);
        double width = Configuration.GetThreshold();
        bool closed = true;
        Double2 start = transform.Transform(arc.StartPoint);
        Double2 end = transform.Transform(arc.EndPoint);
        Double2 center = transform.Transform(arc.Center);
        Double2 checkedStart = start;
        Double2 checkedEnd = end;
        Double2 checkedCenter = center;
        // With bounds set, the arc is dropped unless start, end and center all lie inside; the
        // curve between them is not tested, and null bounds keeps every arc.
        if (bounds != null)
        {
            if (!bounds.Contains(checkedStart) || !bounds.Contains(checkedEnd) || !bounds.Contains(checkedCenter))
            {
                return;
            }
        }
        writer.Write(StringResolver.Decode(344100225)).Write(color).Write(width).Write(closed)
            .Write(start).Write(end).Write(center).FinishLine();
    }

    private void DrawLine(LineShape line, AffineTransform transform, double scale)
    {
        if (line == null)
        {
            return;
        }
        if (GeometryHelpers.IsNonFinite(line.Start) || GeometryHelpers.IsNonFinite(line.End))
        {
            return;
        }

        // Same color rule as DrawArc; the width comes from the configured threshold for every
        // line, whatever the scale.
        int color = Configuration.GetIsEnabled() ? ToArgb(Configuration.GetOrigin(), 1d) : ColorAbgr(line.Order);
        double width = Configuration.GetThreshold();
        bool locked = Configuration.GetIsVisible();
        Double2 start = transform.Transform(line.Start);
        Double2 end = transform.Transform(line.End);
        writer.Write(StringResolver.Decode(344100239)).Write(color).Write(width).Write(locked)
            .Write(start).Write(end).FinishLine();
    }

    // Signed area of a closed polygon
    private static double SignedArea(List<Double2> polygon)
    {
        // Shoelace sum over a copy closed by repeating the first point, so the caller's list stays
        // untouched; (0,0), (1,0), (0,1) sums to 1 and returns 0.5, positive for counter-clockwise
        // order with y up.
        List<Double2> points = polygon.Select(point => new Double2(point)).ToList();
        points.Add(points.First());
        double sum = 0d;
        for (int i = 0; i < points.Count - 1; i++)
        {
            sum += points[i].X * points[i + 1].Y - points[i].Y * points[i + 1].X;
        }
        return 0.5 * sum;
    }

    private static double TriangleArea((Double2, Double2, Double2) triangle)
    {
        // Wraps the three corners in a list for SignedArea, whose sign tells FindOutlines which
        // triangles to flip.
        List<Double2> points = new List<Double2>();
        points.Add(triangle.Item1);
        points.Add(triangle.Item2);
        points.Add(triangle.Item3);
        return SignedArea(points);
    }

    private static void RemoveEdge(Dictionary<int, List<int>> nextIndices, int from, int to)
    {
        // List.Remove takes out one occurrence, so duplicate edges are used one at a time; a start
        // with no targets left is removed, which keeps Count equal to the number of starts with
        // edges remaining.
        nextIndices[from].Remove(to);
        if (!nextIndices[from].Any())
        {
            nextIndices.Remove(from);
        }
    }

    // Chains directed edges into closed outlines
    private static List<List<Double2>> BuildOutlines(IReadOnlyList<Double2> points, ICollection<(int, int)> edges)
    {
        // No edges gives no outlines; without this check, edges.First below would throw.
        if (edges.Count == 0)
        {
            return new List<List<Double2>>();
        }

        // Maps each start index to its end indices, keeping several ends of one start in edge
        // order.
        Dictionary<int, List<int>> nextIndices = edges
            .GroupBy(edge => edge.Item1)
            .ToDictionary(group => group.Key, group => group.Select(edge => edge.Item2).ToList());
        List<List<Double2>> outlines = new List<List<Double2>>();
        List<Double2> outline = new List<Double2>();

        (int, int) current = edges.First();
        // The first edge seeds the first outline with both of its points.
        RemoveEdge(nextIndices, current.Item1, current.Item2);
        outline.Add(points[current.Item1]);
        outline.Add(points[current.Item2]);

        bool done = false;
        // Follows edges from the last end until none leaves it, so edges 0→1, 1→2, 2→3, 3→0 give
        // the outline 0, 1, 2, 3, 0, closed by repeating its start.
        while (!done)
        {
            int from = current.Item2;
            List<int> targets;
            if (nextIndices.TryGetValue(from, out targets) && targets.Any())
            {
                // At a point with several outgoing edges the first is taken, so outlines that
                // touch at a point can come out joined in one list.
                int to = targets.First();
                RemoveEdge(nextIndices, from, to);
                current = (from, to);
                outline.Add(points[to]);
            }
            else
            {
                outlines.Add(outline);
                outline = new List<Double2>();
                // A new outline starts from whichever start comes first in the dictionary, until
                // every edge has been used.
                if (nextIndices.Count > 0)
                {
                    KeyValuePair<int, List<int>> start = nextIndices.First();
                    current = (start.Key, start.Value.First());
                    outline.Add(points[current.Item1]);
                    outline.Add(points[current.Item2]);
                    RemoveEdge(nextIndices, current.Item1, current.Item2);
                }
                else
                {
                    done = true;
                }
            }
        }
        return outlines;
    }

    // Finds the outer outlines of a triangle mesh
    private static List<List<Double2>> FindOutlines(List<Double2> points, List<int> triangleIndices)
    {
        if (!triangleIndices.Any())
        {
            return new List<List<Double2>>();
        }

        // Points at the same place share one index
        Dictionary<int, int> indexRemap = new Dictionary<int, int>();
        // Exactly equal points map to the first index holding that value, so triangles at the same
        // position share an index and their common edge can be matched.
        Dictionary<Double2, int> firstIndex = new Dictionary<Double2, int>();
        for (int i = 0; i < points.Count; i++)
        {
            int existing;
            if (firstIndex.TryGetValue(points[i], out existing))
            {
                indexRemap[i] = existing;
            }
            else
            {
                firstIndex.Add(points[i], i);
            }
        }

        List<int> indices = triangleIndices.Select(index =>
        {
            int mapped;
            return indexRemap.TryGetValue(index, out mapped) ? mapped : index;
        }).ToList();

        List<(int, int, int)> triangles = new List<(int, int, int)>();
        // Indices are read in threes; one or two left over at the end are ignored.
        for (int i = 0; i < indices.Count - 2; i += 3)
        {
            triangles.Add((indices[i], indices[i + 1], indices[i + 2]));
        }

        // All triangles are turned counter-clockwise
        List<(Double2, Double2, Double2)> corners = triangles.ConvertAll(t => (points[t.Item1], points[t.Item2], points[t.Item3]));
        // Triangles with negative area have their first and third corners swapped; zero-area
        // triangles are left as they are.
        for (int i = 0; i < corners.Count; i++)
        {
            if (TriangleArea(corners[i]) < 0d)
            {
                triangles[i] = (triangles[i].Item3, triangles[i].Item2, triangles[i].Item1);
            }
        }

        // Each counter-clockwise triangle adds its three directed edges, so two neighbours walk
        // their shared edge in opposite directions.
        List<(int, int)> edges = new List<(int, int)>();
        foreach ((int, int, int) triangle in triangles)
        {
            edges.Add((triangle.Item1, triangle.Item2));
            edges.Add((triangle.Item2, triangle.Item3));
            edges.Add((triangle.Item3, triangle.Item1));
        }

        // Edges without a reversed twin lie on the border
        List<(int, int)> borderEdges = edges
            .Distinct()
            .Where(edge => !edges.Contains((edge.Item2, edge.Item1)))
            .OrderBy(edge => edge.Item1)
            .ToList();
        // Distinct drops repeated edges before the twin test, and sorting by start index makes
        // BuildOutlines begin at the lowest index.
        return BuildOutlines(points, borderEdges);
    }

    private void DrawRegion(MapRegion region, AffineTransform transform, double scale)
    {
        if (region == null)
        {
            return;
        }

        Double2 uv0 = Double2.Zero();
        Double2 uv1 = Double2.Zero();
        Double2 uv2 = Double2.Zero();
        Double2 corner0 = Double2.Zero();
        Double2 corner1 = Double2.Zero();
        Double2 corner2 = Double2.Zero();
        // Layer supplies the fill color and Order supplies the outline color, both made opaque
        // when they have no alpha.
        int fillColor = ColorAbgr(region.Layer);
        int lineColor = ColorAbgr(region.Order);
        if (Configuration.GetIsEnabled())
        {
            // Under the enabled configuration, a region with no triangles, which is only an
            // outline, takes the configured color.
            if (region.TriangleIndices.Count == 0)
            {
                lineColor = ToArgb(Configuration.GetOrigin(), 1d);
            }
        }

        // Filled regions under the enabled configuration get one shade for both fill and outline,
        // chosen from the mean of the fill's channels.
        if (Configuration.GetIsEnabled() && region.TriangleIndices.Count > 0)
        {
            double alpha = 1d;
            Vector3D fill = FromArgb(fillColor);
            double gray = (fill.X + fill.Y + fill.Z) / 3d;
            Vector3D shade;
            // && binds before ||: a configured color with all three components below 1, or a fill
            // with a mean above 0.999, gives an opaque gray of that mean; configured (1,0,0) with
            // fill (0.2,0.4,0.6), mean 0.4, falls through to the last branch.
            if (Configuration.GetOrigin().X < 1d && Configuration.GetOrigin().Y < 1d && Configuration.GetOrigin().Z < 1d || gray > 0.999)
            {
                shade = new Vector3D(gray, gray, gray);
            }
            else if (gray < 0.001 && fill == FromArgb(lineColor))
            {
                shade = Configuration.GetOrigin();
            }
            else
            {
                // Any other fill takes the configured color with alpha 0, so configured (1,0,0)
                // and fill (0.2,0.4,0.6) give red that is fully transparent.
                shade = Configuration.GetOrigin();
                alpha = 0d;
            }
            fillColor = ToArgb(shade, alpha);
            lineColor = ToArgb(shade, alpha);
        }

        // The width scales with the drawing and is floored at the threshold: 0.1 * 2 = 0.2 becomes
        // 0.5 when the threshold is 0.5.
        double lineWidth = region.LineWidth * scale;
        if (lineWidth < Configuration.GetThreshold())
        {
            lineWidth = Configuration.GetThreshold();
        }
        bool locked = Configuration.GetIsVisible();
        // -1 marks a region without an image; otherwise AddImage returns the index shared by
        // identical bytes.
        int imageIndex = region.ImageData != null ? AddImage(region.ImageData) : -1;

        // The transformed points feed both the outline search and the record, so the outlines
        // refer to the same list that is written.
        List<Double2> points = region.Points.ConvertAll<Double2>(transform.Transform);
        List<List<Double2>> outlines = FindOutlines(points, region.TriangleIndices);

        if (imageIndex >= 0)
        {
            // V is flipped to 1 - y, and anchors share their indices with points.
            List<Double2> anchors = region.Anchors.Select(anchor => new Double2(anchor.X, 1d - anchor.Y)).ToList();
            // Three anchor-to-point pairs fix the image placement, and the first triangle supplies
            // them when anchors exist.
            if (anchors.Count > 0 && region.TriangleIndices.Count >= 3)
            {
                uv0 = anchors[region.TriangleIndices[0]];
                uv1 = anchors[region.TriangleIndices[1]];
                uv2 = anchors[region.TriangleIndices[2]];
                corner0 = points[region.TriangleIndices[0]];
                corner1 = points[region.TriangleIndices[1]];
                corner2 = points[region.TriangleIndices[2]];
            }
            else
            {
                // Stretches the image over the bounding box
                uv0 = new Double2(0d, 0d);
                uv1 = new Double2(1d, 0d);
                uv2 = new Double2(0d, 1d);
                // UV (0,0), (1,0) and (0,1) land on min, (max.X, min.Y) and (min.X, max.Y), so a
                // box spanning 10..30 by 5..15 stretches u over 20 units and v over 10.
                Double2 min = new Double2(points.Min(point => point.X), points.Min(point => point.Y));
                Double2 max = new Double2(points.Max(point => point.X), points.Max(point => point.Y));
                corner0 = new Double2(min.X, min.Y);
                corner1 = new Double2(max.X, min.Y);
                corner2 = new Double2(min.X, max.Y);
            }
        }

        // Without an image, the UV and corner fields stay zero and imageIndex is -1.
        writer.Write(StringResolver.Decode(344100276)).Write(lineColor).Write(lineWidth).Write(locked).Write(imageIndex)
            .Write(uv0).Write(uv1).Write(uv2).Write(corner0).Write(corner1).Write(corner2).Write(fillColor)
            .Write(points).Write(region.EdgeIndices).Write(outlines).FinishLine();
    }

    private void DrawGlyph(Glyph glyph, AffineTransform transform, double scale, Bounds2D bounds)
    {
        if (glyph == null)
        {
            return;
        }
        // Glyphs with a flagged position or a blank label are dropped, the same labels AddElements
        // leaves out when it registers fonts.
        if (GeometryHelpers.IsNonFinite(glyph.Position) || string.IsNullOrWhiteSpace(glyph.Label))
        {
            return;
        }

        Double2 position = transform.Transform(glyph.Position);
        // The transformed point is checked as well before it is used.
        if (GeometryHelpers.IsNonFinite(position))
        {
            return;
        }

        double size = glyph.Size * Configuration.GetLimit() * scale;
        string fontKey = FontKey(glyph);
        // The indexer throws KeyNotFoundException when AddElements has not registered this glyph's
        // font key.
        int fontIndex = styles[fontKey];
        IIndexedTable font;
        if (materialTypes.TryGetValue(fontKey, out font))
        {
            // The measured width and height give a box that grows toward larger x and y from the
            // position.
            double width = MathUtil.MeasureText(font, size, glyph.Label);
            double height = MathUtil.MeasureScaled(font, size, glyph.Label);
            // Only left-aligned text is tested against bounds; with null bounds or a font missing
            // from materialTypes, no test runs.
            if (bounds != null && glyph.Kind == Glyph.GlyphKind.Left)
            {
                // Skips text that reaches outside the bounds
                List<Double2> corners = new List<Double2>
                {
                    new Double2(position.X, position.Y),
                    new Double2(position.X, position.Y + height),
                    new Double2(position.X + width, position.Y),
                    new Double2(position.X + width, position.Y + height)
                };
                foreach (Double2 corner in corners)
                {
                    if (!bounds.Contains(corner))
                    {
                        return;
                    }
                }
            }
        }

        // The shrink comes after the bounds test, and a result below 0.001 drops the glyph.
        size *= rx;
        if (size < 0.001)
        {
            return;
        }

        int color = Configuration.GetIsEnabled() ? ToArgb(Configuration.GetOrigin(), 1d) : ColorAbgr(glyph.Order);
        Double2 anchor = position;
        int alignment = 0;
        // Left, Center and Right map to 0, 1 and 2, and any other kind keeps 0.
        if (glyph.Kind == Glyph.GlyphKind.Left)
        {
            alignment = 0;
        }
        else if (glyph.Kind == Glyph.GlyphKind.Center)
        {
            alignment = 1;
        }
        else if (glyph.Kind == Glyph.GlyphKind.Right)
        {
            alignment = 2;
        }

        // Radians become degrees, so π/2 gives 90.
        double rotation = glyph.Rotation * (180d / Math.PI);
        double glyphScale = glyph.Scale;
        double offset = glyph.Offset;
        double spacing = glyph.Spacing;
        string text = glyph.Label;
        bool hidden = glyph.IsHidden;
        bool locked = glyph.IsLocked;
        bool grouped = glyph.IsGrouped;
        bool reversed = glyph.IsReversed;
        // Null channel ids give an empty list; otherwise each id is cast to ushort.
        List<ushort> channels = glyph.ChannelIds == null
            ? new List<ushort>()
            : glyph.ChannelIds.Select(id => (ushort)id).ToList();
        // Text in a font that WritePayload shifted into 0xF000 is shifted the same way so it maps
        // onto the characters listed for that font.
        if (vertexColors.Contains(fontIndex))
        {
            text = ReplaceKeyWithunicodeString(text);
        }

        List<Double2> path = new List<Double2>();
        // Only the first path is used, transformed like the position; otherwise an empty list is
        // written.
        if (glyph.Paths != null && glyph.Paths.Any())
        {
            path = glyph.Paths[0];
            path = path.ConvertAll<Double2>(transform.Transform);
        }

        writer.Write(StringResolver.Decode(344100257)).Write(color).Write(fontIndex).Write(anchor).Write(alignment)
            .Write(rotation).Write(size).Write(glyphScale).Write(offset).Write(spacing).Write(text)
            .Write(hidden).Write(locked).Write(grouped).Write(reversed).Write(channels).Write(path).FinishLine();
    }

    // Runs the bundled converter tool and waits up to ten minutes
    private static string RunTool(string[] args)
    {
        // The executable lies in a fixed subfolder beside this assembly.
        string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        ProcessStartInfo info = new ProcessStartInfo();
        info.WindowStyle = ProcessWindowStyle.Hidden;
        foreach (string arg in args)
        {
            // Each argument is wrapped between two fixed strings and appended in order to one
            // command line.
            info.Arguments = info.Arguments + StringResolver.Decode(344107694) + arg + StringResolver.Decode(344100270);
        }
        info.FileName = Path.Combine(folder, StringResolver.Decode(344100424), StringResolver.Decode(344100309));
        using (Process process = new Process())
        {
            process.StartInfo = info;
            process.Start();
            // The wait's result is not checked, so the method returns after at most ten minutes
            // whether or not the tool has exited.
            process.WaitForExit(600000);
        }
        return info.Arguments;
    }

    // Writes the text into a file of the folder and returns its path
    private static string WriteTempFile(string fileName, string content, string folder)
    {
        // A fixed suffix is appended before UTF-8 encoding, and a file of the same name is
        // overwritten.
        byte[] bytes = Encoding.UTF8.GetBytes(content + StringResolver.Decode(344096920));
        string path = Path.Combine(folder, fileName);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    // Path of the archive in the settings folder
    private string BuildTargetPath()
    {
        DateTime now = DateTime.Now.ToLocalTime();
        // Local date and short time fill a fixed format together with the input file name without
        // its extension; ':' becomes '-' because Windows file names cannot hold colons, and the
        // short time follows the current culture.
        return Path.Combine(SettingsPath, string.Format(StringResolver.Decode(344100303), new object[]
        {
            now.Year, now.Month, now.Day, now.ToShortTimeString().Replace(':', '-'), Path.GetFileNameWithoutExtension(InputModelPath)
        }));
    }

    public void SaveArchive(bool reset)
    {
        // Finish closes any open page and adds the values record before the text is written out.
        string data = Finish(reset);
        string target = BuildTargetPath();
        // The source file holds the input path with its extension changed, not the content of the
        // model.
        string sourceFile = WriteTempFile(StringResolver.Decode(344100324), Path.ChangeExtension(InputModelPath, StringResolver.Decode(344077238)), TempPath);
        string dataFile = WriteTempFile(StringResolver.Decode(344099862), data, TempPath);
        string targetFile = WriteTempFile(StringResolver.Decode(344099847), target, TempPath);
        // The tool gets a fixed command followed by the three file paths; afterwards the temp
        // folder, with every font, image and text file, is deleted.
        RunTool(new string[] { StringResolver.Decode(344099890), dataFile, sourceFile, targetFile });
        Directory.Delete(TempPath, true);
        success = true;
    }

    public void SaveNamedArchive(string name, bool reset)
    {
        // Works like SaveArchive but adds a fourth file that holds the name and uses a different
        // fixed command.
        string data = Finish(reset);
        string target = BuildTargetPath();
        string sourceFile = WriteTempFile(StringResolver.Decode(344100324), Path.ChangeExtension(InputModelPath, StringResolver.Decode(344077238)), TempPath);
        string dataFile = WriteTempFile(StringResolver.Decode(344099862), data, TempPath);
        string targetFile = WriteTempFile(StringResolver.Decode(344099847), target, TempPath);
        string nameFile = WriteTempFile(StringResolver.Decode(344099897), name, TempPath);
        RunTool(new string[] { StringResolver.Decode(344099887), dataFile, sourceFile, targetFile, nameFile });
        Directory.Delete(TempPath, true);
        success = true;
    }

    // Reads a double written as the hex of its bits
    private static double ParseHexDouble(string hex)
    {
        return BitConverter.ToDouble(BitConverter.GetBytes(long.Parse(hex, NumberStyles.AllowHexSpecifier)), 0);
    }

    /// <summary>
    /// Renders a page of the source with the converter tool and reads back its size.
    /// </summary>
    public static PageSize RenderBitmap(string source, int page, ShapeFactory.PageBox quality, string parentFolder)
    {
        // Each call works in its own random folder under parentFolder, or the temp path when that
        // is null, and deletes it at the end.
        string folder = Path.Combine(parentFolder ?? Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        string resultPath = Path.Combine(folder, StringResolver.Decode(344099926));
        string sourceFile = WriteTempFile(StringResolver.Decode(344099907), source, folder);
        string resultFile = WriteTempFile(StringResolver.Decode(344099917), resultPath, folder);
        // The page number, and the quality as its integer value, follow the command and the source
        // file.
        RunTool(new string[] { StringResolver.Decode(344099967), sourceFile, page.ToString(), resultFile, ((int)quality).ToString() });

        double first, second, third, fourth, margin;
        int flags;
        using (FileStream stream = File.OpenRead(resultPath))
        using (StreamReader reader = new StreamReader(stream))
        {
            // The result file holds six lines: four doubles as hex bits, the flags as a hex
            // integer, then the margin as hex bits.
            first = ParseHexDouble(reader.ReadLine());
            second = ParseHexDouble(reader.ReadLine());
            third = ParseHexDouble(reader.ReadLine());
            fourth = ParseHexDouble(reader.ReadLine());
            // A missing flags line is replaced by a fixed fallback string before parsing.
            flags = int.Parse(reader.ReadLine() ?? StringResolver.Decode(344084849), NumberStyles.AllowHexSpecifier);
            margin = ParseHexDouble(reader.ReadLine());
        }

        PageSize size = new PageSize((float)first, (float)second, (float)third, (float)fourth, flags);
        size.Margin = (float)margin;
        // If the result cannot be read or parsed, the method throws before this line and the
        // folder is left in place.
        Directory.Delete(folder, true);
        return size;
    }

    /// <summary>
    /// Registers the fonts of the elements' text before anything is drawn, once per font key
    /// (DrawGlyph finds them in styles and materialTypes, and fails on text whose font is not
    /// registered): a font carried in the drawing (the
    /// attachment named by the glyph's Note) is written out with its bytes, any other is looked up
    /// by name and left to the converter tool (isExternal). The font's text is the labels of
    /// every glyph that uses it.
    /// </summary>
    public void AddElements(List<SheetElement> elements)
    {
        // Attachments are keyed by file name, so a later-popped attachment with the same name
        // replaces an earlier one.
        Dictionary<string, FileAttachment> attachments = new Dictionary<string, FileAttachment>();
        List<Glyph> glyphs = new List<Glyph>();
        // An explicit stack instead of recursion walks nested groups of any depth, and elements
        // come out in reverse push order.
        Stack<SheetElement> pending = new Stack<SheetElement>(elements);
        while (pending.Count > 0)
        {
            SheetElement element = pending.Pop();
            if (element is NodeGroup group)
            {
                group.Children.ForEach(pending.Push);
            }
            else if (element is Glyph glyph && !string.IsNullOrWhiteSpace(glyph.Label))
            {
                glyphs.Add(glyph);
            }
            else if (element is FileAttachment attachment && !string.IsNullOrEmpty(attachment.FileName))
            {
                attachments[attachment.FileName] = attachment;
            }
        }
        // GroupBy with FontKey gathers every glyph that shares name and flags, in first-seen
        // order.
        foreach (IGrouping<string, Glyph> fontGlyphs in glyphs.GroupBy(FontKey))
        {
            // Keys registered by an earlier call are skipped, so glyphs from later calls add no
            // characters to that font's record.
            if (styles.ContainsKey(fontGlyphs.Key))
            {
                continue;
            }
            Glyph first = fontGlyphs.First();
            FontFlags flags = (first.IsLocked ? FontFlags.Locked : FontFlags.None) | (first.IsHidden ? FontFlags.Hidden : FontFlags.None);
            string name = first.Note ?? string.Empty;
            // Attachments with empty names were never collected, so a null or empty Note always
            // leads to no bytes.
            byte[] bytes = attachments.TryGetValue(name, out FileAttachment file) && file.Data != null ? file.Data : new byte[0];
            IIndexedTable font = bytes.Length > 0 ? fontLoader.LoadSignature(bytes, flags) : null;
            // A font whose bytes fail to load is treated like one without bytes: the bytes are
            // dropped and the font is created from its name.
            bool isExternal = font == null;
            if (isExternal)
            {
                bytes = new byte[0];
                font = fontLoader.CreateSignature(name, first.IsLocked, first.IsHidden);
            }
            // The same number becomes the record's key in WritePayload and the value that
            // DrawGlyph looks up.
            int fontIndex = styles.Count;
            styles[fontGlyphs.Key] = fontIndex;
            // A null font stays out of materialTypes, which turns off measuring and the bounds
            // test for its text.
            if (font != null)
            {
                materialTypes[fontGlyphs.Key] = font;
            }
            // The concatenated labels of every glyph in the group supply the characters the record
            // lists, and only a FreeTypeFont adds face index and cmap handling.
            WritePayload(name, fontIndex, bytes, string.Concat(fontGlyphs.Select(glyph => glyph.Label)), isExternal, false, font as FreeTypeFont);
            // Counts this inserted record so the next font or image goes after it.
            numStyles++;
        }
    }
}
