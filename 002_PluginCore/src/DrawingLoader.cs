/*
 * Reads drawing files into pages of sheet elements and writes element lists back out as XML.
 * ParseDrawing picks a source from the file extension: package and config files go to their own
 * loaders and return at once, while the other types yield up to 50 text readers. Each reader line
 * is split into fields and dispatched on its first field to small Read* helpers that append shapes
 * to the current page. After reading, every page is scaled, offset, culled and filtered. Path
 * records go through ClipRegion, which uses the page's CurveSettings (clip polygons, precision,
 * resolution and a cached offset boundary) to keep, split or buffer strokes. Image regions share
 * byte arrays through an MD5-keyed dictionary, and RegisterImages, DeduplicateImages and
 * DropCoveredImages all key on that same hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

/// <summary>
/// Every member is static, so calls share no hidden state; the only state is in the dictionaries,
/// lists and Page objects that callers pass in.
/// </summary>
public class DrawingLoader
{
    /// <summary>
    /// Pairs each labelled glyph with its position in the full elements list. A glyph is kept only
    /// when its Label is non-empty and the link at its Depth is not enabled. links must have an
    /// entry at every such glyph's Depth: a Depth of -1 (which ParseDrawing assigns) or one past
    /// the end throws ArgumentOutOfRangeException, and a null entry throws NullReferenceException.
    /// </summary>
    public static List<KeyValuePair<Glyph, int>> CollectTextIndices(List<SheetElement> elements, List<PageLink> links)
    {
        Glyph glyph = null;
        List<KeyValuePair<Glyph, int>> result = new List<KeyValuePair<Glyph, int>>();

        for (int i = 0; i < elements.Count; i++)
        {
            glyph = elements[i] as Glyph;
            // The cast uses as, so subclasses of Glyph count here, unlike the exact type test in
            // ComputeBounds.
            if (glyph == null) { continue; }

            if (glyph.Label != null && glyph.Label != String.Empty && !links[glyph.Depth].IsEnabled)
            {
                result.Add(new KeyValuePair<Glyph, int>(glyph, i));
            }
        }

        return result;
    }

    /// <summary>
    /// Each element is handed the one shared Bounds2D, through ContributeBounds when accumulate is
    /// true and through FillBounds otherwise. An empty list returns a fresh Bounds2D with nothing
    /// added to it.
    /// </summary>
    public static Bounds2D ComputeBounds(List<SheetElement> elements, bool skipGlyphs, bool accumulate)
    {
        Bounds2D bounds = new Bounds2D();

        foreach (SheetElement element in elements)
        {
            // This is an exact type match, so subclasses of Glyph are still included when
            // skipGlyphs is true.
            if (skipGlyphs && element.GetType() == typeof(Glyph)) { continue; }

            if (accumulate)
            {
                element.ContributeBounds(bounds);
            }
            else
            {
                element.FillBounds(bounds);
            }
        }

        return bounds;
    }

    /// <summary>
    /// The bounds are computed once, before the loop, so every element receives the same shift even
    /// though each one resets its own bounds. For a minimum of (10, -5), every element gets
    /// SetPoint(-10, 5), which is the same call ParseDrawing uses to apply a page offset.
    /// </summary>
    public static void CenterEntities(List<SheetElement> elements, bool skipGlyphs)
    {
        Bounds2D bounds = ComputeBounds(elements, skipGlyphs, true);
        foreach (SheetElement element in elements)
        {
            element.SetPoint(new Double2(-bounds.Min.X, -bounds.Min.Y));
            element.ResetBounds();
        }
    }

    /// <summary>
    /// A shorthand for LoadPagesWithOptions with layers, detailed vectorizing and the package
    /// option all turned off.
    /// </summary>
    public static List<Page> LoadPages(string path, bool collectEndpoints, bool keepScale, bool readGroups, bool vectorize, Dictionary<string, string[]> allowedNames)
    {
        return LoadPagesWithOptions(path, collectEndpoints, keepScale, false, readGroups, vectorize, allowedNames, false, false);
    }

    /// <summary>
    /// The file type and page count are thrown away. No scan engine is passed, the PDF text and
    /// image options are on, and the extra PDF option is off.
    /// </summary>
    public static List<Page> LoadPagesWithOptions(string path, bool collectEndpoints, bool keepScale, bool useLayers, bool readGroups, bool vectorize, Dictionary<string, string[]> allowedNames, bool detailedVectorizing, bool packageOption)
    {
        filetypes fileType;
        int pageCount;
        return ParseDrawing(path, collectEndpoints, keepScale, useLayers, out fileType, out pageCount, readGroups, vectorize, allowedNames, null, true, true, false, detailedVectorizing, packageOption);
    }

    /// <summary>
    /// Always returns at least one page, because the list starts with an empty page that is also
    /// the target for the first records. PDF, DGN and other files give line readers. DWFX and DVG
    /// are loaded whole and only filtered. Readers are drained slot by slot into the same page
    /// variable, so a page-break record in one reader also affects the readers that follow it.
    /// </summary>
    public static List<Page> ParseDrawing(string path, bool collectEndpoints, bool keepScale, bool useLayers, out filetypes fileType, out int pageCount, bool readGroups, bool vectorize, Dictionary<string, string[]> allowedNames, ScanEngineBase scanEngine, bool pdfTextOption, bool pdfImageOption, bool pdfExtraOption, bool detailedVectorizing, bool packageOption)
    {
        List<Page> pages = new List<Page>();
        Page page = new Page();
        pages.Add(page);
        pageCount = 1;
        fileType = GetFileType(path);
        double textScale = 1d;
        // The read loop visits exactly 50 slots and skips null ones. The PDF branch fills only
        // slot 0, and the interop calls replace the whole array.
        StreamReader[] readers = new StreamReader[50];

        if (fileType == filetypes.pdf)
        {
            // textScale is applied later to every text record, about the glyph's own position, so
            // the glyph is resized while its anchor stays put.
            textScale = 0.87;
            readers[0] = ProcessRunner.RunAndOpenOutput(path, pdfTextOption, pdfImageOption, pdfExtraOption, 600, 2e+10);
        }
        else if (fileType == filetypes.Dgn)
        {
            textScale = 1.225;
            readers = DwgLoaderInterop.LoadDgnGeometryReaders(path, useLayers);
        }
        else
        {
            if (fileType == filetypes.Dwfx)
            {
                // When no engine is given, a new FontLoader is used for package loading.
                if (scanEngine == null)
                {
                    scanEngine = new FontLoader();
                }
                PackageLoader.Load(path, ref page, allowedNames, packageOption, scanEngine);
                // The package and config paths return here, so their pages get none of the
                // scaling, offset, endpoint or culling steps below, only FilterVisible.
                page.Entities = FilterVisible(page.Entities);
                return pages;
            }
            if (fileType == filetypes.Dvg)
            {
                XmlConfigLoader.LoadConfig(path, ref page, out fileType, allowedNames);
                page.Entities = FilterVisible(page.Entities);
                return pages;
            }
            // Vectorized reading uses the same 1.225 text scale as DGN. Otherwise textScale stays
            // at 1 and the glyph rescaling step is skipped.
            if (vectorize)
            {
                textScale = 1.225;
                readers = DwgLoaderInterop.LoadVectorizedReaders(path, useLayers, false, detailedVectorizing, false);
            }
            else
            {
                readers = DwgLoaderInterop.LoadGeometryReaders(path, useLayers ? 1 : 0);
            }
        }

        // A loader that returns no reader array makes the whole parse fail with
        // NotSupportedException.
        if (readers == null)
        {
            throw new System.NotSupportedException(StringResolver.Decode(344109451));
        }

        // The accepted window (min, max) starts at ±limit, so every coordinate is inside it until
        // an extents record narrows it. Both scales default to 1, which means no rescale.
        double unitScale = 1d;
        double drawingScale = 1d;
        double limit = 1e+13;
        Double2 min = new Double2(-limit, -limit);
        Double2 max = new Double2(limit, limit);
        // attachmentNames maps an attachment id to its sanitized name and also serves as the font
        // lookup for text records. images holds bytes by hash across all pages of this parse.
        // endpoints is used as a set of exact coordinates, and its value is always 1.
        Dictionary<int, string> attachmentNames = new Dictionary<int, string>();
        Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        Dictionary<Double2, int> endpoints = new Dictionary<Double2, int>();

        for (int readerIndex = 0; readerIndex < 50; readerIndex++)
        {
            if (readers[readerIndex] == null)
            {
                continue;
            }

            string line;
            while ((line = readers[readerIndex].ReadLine()) != null)
            {
                // Per-line try: any exception other than NotSupportedException is swallowed, so a
                // line with a bad number or too few fields is silently skipped and reading goes on
                // with the next line.
                try
                {
                    // Spaces and commas both separate fields, and repeated separators produce no
                    // empty fields, so "L 1,,2" gives three fields.
                    string[] fields = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

                    if (fields.Length < 1)
                    {
                        continue;
                    }

                    string key = fields[0];

                    if (key == StringResolver.Decode(344109527))
                    {
                        // The message is the text after the first separator. If the separator is
                        // missing, IndexOf returns -1 and the +1 makes the whole line the message.
                        int messageStart = line.IndexOf(StringResolver.Decode(344094366)) + 1;
                        string message = line.Substring(messageStart);
                        readers[readerIndex].Close();

                        throw new System.NotSupportedException(message);
                    }
                    else if (key == StringResolver.Decode(344107590))
                    {
                        // The link list is padded with nulls up to the link's index. For example,
                        // PageIndex 3 on an empty list adds four nulls and then fills slot 3. A
                        // later record with the same index overwrites the earlier one.
                        PageLink link = PageLink.Parse(fields, line);
                        while (page.PageLinks.Count <= link.PageIndex)
                        {
                            page.PageLinks.Add(null);
                        }
                        page.PageLinks[link.PageIndex] = link;
                    }
                    else if (key == StringResolver.Decode(344109511))
                    {
                        // The offset is only stored here. It is applied after scaling, at the end
                        // of the parse.
                        page.Offset = new Double2(double.Parse(fields[1], NumberFormats.Invariant), double.Parse(fields[2], NumberFormats.Invariant));
                    }
                    else if (key == StringResolver.Decode(344109397))
                    {
                        page.Entities.Add(TriangleShape.Parse(fields));
                    }
                    else if (key == StringResolver.Decode(344109554))
                    {
                        // Resolution becomes min(8, 5 + (int)log10(scale)), and the cast truncates
                        // toward zero: 1000 gives 8, 0.01 gives 3 and 0.5 gives 5. The last scale
                        // record read sets it, and a later curve-settings record replaces Settings
                        // and resets it to 8.
                        unitScale = Double.Parse(fields[1], NumberFormats.Invariant);
                        if (unitScale != 0d)
                        {
                            page.Settings.Resolution = Math.Min(8, 5 + (int)Math.Log10(unitScale));
                        }
                    }
                    else if (key == StringResolver.Decode(344109538))
                    {
                        drawingScale = Double.Parse(fields[1], NumberFormats.Invariant);
                        if (drawingScale != 0d)
                        {
                            page.Settings.Resolution = Math.Min(8, 5 + (int)Math.Log10(drawingScale));
                        }
                    }
                    else if (key == StringResolver.Decode(344109079))
                    {
                        // The window is widened in two steps. The second step uses the already
                        // widened min, so min (0,0) and max (100,100) become (-5,-5) and
                        // (105.25,105.25).
                        min = new Double2(Double.Parse(fields[1], NumberFormats.Invariant), Double.Parse(fields[2], NumberFormats.Invariant));
                        max = new Double2(Double.Parse(fields[3], NumberFormats.Invariant), Double.Parse(fields[4], NumberFormats.Invariant));
                        min += (min - max) * 0.05;
                        max += (max - min) * 0.05;
                    }
                    else if (key == StringResolver.Decode(344089688))
                    {
                        // Line and arc records are kept only when both endpoints fall inside the
                        // window, and the bounds are inclusive.
                        ReadLineSegment(fields, page.Entities, min, max, collectEndpoints, endpoints);
                    }
                    else if (key == StringResolver.Decode(344110015) || key == StringResolver.Decode(344109057))
                    {
                        // ReadEntitiesFrom consumes the following lines of this same reader, up to
                        // the closing record. When readGroups is false, only the opening and
                        // closing lines are ignored, and the member lines are read by this loop as
                        // ordinary top-level records.
                        if (readGroups)
                        {
                            NodeGroup group = ReadEntitiesFrom(readers[readerIndex], min, max, collectEndpoints, endpoints);
                            if (group != null)
                            {
                                page.Entities.Add(group);
                            }
                        }
                    }
                    else if (key == StringResolver.Decode(344110456))
                    {
                        // Segment runs are added without any window test or endpoint collection.
                        ReadSegments(fields, page.Entities);
                    }
                    else if (key == StringResolver.Decode(344110369))
                    {
                        ReadArc(fields, page.Entities, min, max, collectEndpoints, endpoints);
                    }
                    else if (key == StringResolver.Decode(344110630))
                    {
                        // The first record for an attachment id wins, and later duplicates of that
                        // id are ignored. For a PDF, the bytes come from a sidecar file next to
                        // the source whose name is built from the id; the file is deleted after
                        // reading, and a failed delete is ignored. For other types, the attachment
                        // holds an empty array.
                        int nameStart = line.IndexOf(StringResolver.Decode(344094366)) + 1;
                        string name = Glyph.Sanitize(line.Substring(nameStart), StringResolver.Decode(344110058));
                        if (!attachmentNames.ContainsKey(int.Parse(fields[1])))
                        {
                            attachmentNames.Add(int.Parse(fields[1]), name);
                            byte[] data = new byte[0];
                            if (fileType == filetypes.pdf)
                            {
                                string attachmentFile = Path.GetDirectoryName(path) + StringResolver.Decode(344073795) + fields[1] + StringResolver.Decode(344067053);
                                if (File.Exists(attachmentFile))
                                {
                                    data = File.ReadAllBytes(attachmentFile);
                                    try
                                    {
                                        File.Delete(attachmentFile);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            page.Entities.Add(new FileAttachment(name, data));
                        }
                    }
                    else if (key == StringResolver.Decode(344088258))
                    {
                        // fields[8] is the attachment id used as the font name. An unknown id
                        // leaves fontName null, and a non-numeric id throws and drops the record.
                        string fontName = null;
                        attachmentNames.TryGetValue(int.Parse(fields[8]), out fontName);
                        Glyph glyph = Glyph.FromRecord(fields, line, fontName, fileType == filetypes.pdf);
                        if (textScale != 1d)
                        {
                            // The glyph is moved so its position is at the origin, scaled, and
                            // moved back, so its size changes but its anchor does not.
                            Double2 position = glyph.Position;
                            glyph.SetPoint(-position);
                            glyph.SetScale(textScale);
                            glyph.SetPoint(position);
                        }
                        if (IsInside(min, max, glyph.Position))
                        {
                            page.Entities.Add(glyph);
                        }
                    }
                    else if (key == StringResolver.Decode(344109109))
                    {
                        // Unlike lines and arcs, an elliptic arc is kept when any one of its
                        // sampled points lies in the window. Its first and last samples become the
                        // collected endpoints.
                        EllipticArc arc = EllipticArc.Parse(fields);
                        List<Double2> arcPoints = new List<Double2>();
                        List<int> arcIndices = new List<int>();
                        arc.CollectGeometry(ref arcPoints, ref arcIndices, null);
                        foreach (Double2 point in arcPoints)
                        {
                            if (IsInside(min, max, point))
                            {
                                page.Entities.Add(arc);
                                if (collectEndpoints)
                                {
                                    endpoints[arcPoints[0]] = 1;
                                    endpoints[arcPoints[arcPoints.Count - 1]] = 1;
                                }
                                break;
                            }
                        }
                    }
                    else if (key == StringResolver.Decode(344109089))
                    {
                        // Path records are clipped against the current page's Settings, so a
                        // curve-settings record must come before the paths it should clip.
                        ReadPath(fields, line, page.Settings, page.Entities);
                    }
                    else if (key == StringResolver.Decode(344110486))
                    {
                        CubicBezier curve = CubicBezier.Parse(fields);
                        List<Double2> curvePoints = new List<Double2>();
                        List<int> curveIndices = new List<int>();
                        curve.CollectGeometry(ref curvePoints, ref curveIndices, null);
                        foreach (Double2 point in curvePoints)
                        {
                            if (IsInside(min, max, point))
                            {
                                page.Entities.Add(curve);
                                if (collectEndpoints)
                                {
                                    endpoints[curvePoints[0]] = 1;
                                    endpoints[curvePoints[curvePoints.Count - 1]] = 1;
                                }
                                break;
                            }
                        }
                    }
                    else if (key == StringResolver.Decode(344108681))
                    {
                        // Only DWG and DGN sources set the native flag for regions.
                        bool nativeCad = fileType == filetypes.Dwg || fileType == filetypes.Dgn;
                        MapRegion region = MapRegion.FromFields(fields, nativeCad);
                        page.Entities.Add(region);
                    }
                    else if (key == StringResolver.Decode(344109136))
                    {
                        ReadPolygonRegion(fields, line, page.Entities);
                    }
                    else if (key == StringResolver.Decode(344109125))
                    {
                        ReadRegionOutline(fields, page.Entities);
                    }
                    else if (key == StringResolver.Decode(344109178))
                    {
                        // Replaces the settings wholesale. Clip groups and precision come from the
                        // record, Resolution goes back to 8, and the offset cache starts empty.
                        page.Settings = ReadCurveSettings(fields);
                    }
                    else if (key == StringResolver.Decode(344109163))
                    {
                        ReadNativeImage(fields, images, page.Entities, fileType);
                    }
                    else if (key == StringResolver.Decode(344109215))
                    {
                        // Image files are looked up in the source file's directory, not in the
                        // directory named in the record.
                        ReadImageFile(fields, Path.GetDirectoryName(path), line, images, page.Entities, page.Settings);
                    }
                    else if (key == StringResolver.Decode(344109199))
                    {
                        // On a page break, the collected endpoints are flushed as point shapes
                        // onto the page that is ending. The window, both scales, attachment names
                        // and image cache carry over to the new page, but its Settings start from
                        // defaults.
                        if (collectEndpoints)
                        {
                            foreach (KeyValuePair<Double2, int> endpoint in endpoints)
                            {
                                page.Entities.Add(new PointShape(endpoint.Key));
                            }
                            endpoints.Clear();
                        }
                        page = new Page();
                        pages.Add(page);
                    }
                }
                catch (Exception ex)
                {
                    // NotSupportedException, including the error record's own exception, aborts
                    // the whole parse. The per-line catch swallows everything else.
                    if (ex is NotSupportedException)
                    {
                        throw;
                    }
                }
            }

            readers[readerIndex].Close();
        }

        // Endpoints left after the last reader go onto the last page only.
        if (collectEndpoints)
        {
            foreach (KeyValuePair<Double2, int> endpoint in endpoints)
            {
                page.Entities.Add(new PointShape(endpoint.Key));
            }
            endpoints.Clear();
        }

        // A zero drawing scale falls back to the unit scale, or to 0.001 if that is zero too. For
        // example, a drawing scale of 0 with a unit scale of 25.4 gives 25.4.
        if (drawingScale == 0d)
        {
            drawingScale = (unitScale == 0d ? 0.001 : unitScale);
        }

        pageCount = pages.Count;
        foreach (Page currentPage in pages)
        {
            foreach (SheetElement element in currentPage.Entities)
            {
                // A Depth with no matching link becomes -1. On a page without link records, this
                // applies to every element with a non-negative Depth.
                if (element.Depth >= currentPage.PageLinks.Count) { element.Depth = -1; }
            }

            // Scaling comes before the offset, so the offset acts in scaled units.
            if (drawingScale != 1d && !keepScale)
            {
                foreach (SheetElement element in currentPage.Entities)
                {
                    element.SetScale(drawingScale);
                }
            }

            if (currentPage.Offset.HasValue)
            {
                foreach (SheetElement element in currentPage.Entities)
                {
                    element.SetPoint(currentPage.Offset.Value);
                }
            }

            // With no extents record, the window sits exactly at ±limit, so any drawingScale above
            // 1 triggers culling. For example, 2 × -1e13 < -1e13 sends the page through
            // CullOutside.
            if (((min.X * drawingScale) < -limit) ||
                ((max.X * drawingScale) > limit) ||
                ((min.Y * drawingScale) < -limit) ||
                ((max.Y * drawingScale) > limit))
            {
                currentPage.Entities = CullOutside(currentPage.Entities, limit);
            }

            currentPage.Entities = FilterVisible(currentPage.Entities);

            // An empty link list is replaced by null, so consumers of PageLinks must expect null.
            if (currentPage.PageLinks.Count < 1)
            {
                currentPage.PageLinks = null;
            }
        }

        return pages;
    }

    /// <summary>
    /// Drops glyphs with non-positive Size, regions with no points, and elliptic arcs whose
    /// geometry yields no points. All other elements are kept in order. A null list returns null.
    /// </summary>
    protected static List<SheetElement> FilterVisible(List<SheetElement> elements)
    {
        if (elements == null)
        {
            return null;
        }

        List<SheetElement> result = new List<SheetElement>();

        foreach (SheetElement element in elements)
        {
            Glyph glyph = element as Glyph;
            if (glyph != null && glyph.Size <= 0f)
            {
                continue;
            }

            MapRegion region = element as MapRegion;
            if (region != null && region.Points.Count == 0)
            {
                continue;
            }

            EllipticArc arc = element as EllipticArc;
            if (arc != null)
            {
                List<Double2> points = new List<Double2>();
                List<int> indices = new List<int>();
                arc.CollectGeometry(ref points, ref indices, null);
                if (points.Count == 0)
                {
                    continue;
                }
            }

            result.Add(element);
        }

        return result;
    }

    /// <summary>
    /// The test is strict, so an element whose bounds touch ±limit exactly is removed. Bounds come
    /// from a fresh Bounds2D per element.
    /// </summary>
    protected static List<SheetElement> CullOutside(List<SheetElement> elements, double limit)
    {
        if (elements == null)
        {
            return null;
        }

        List<SheetElement> result = new List<SheetElement>();

        foreach (SheetElement element in elements)
        {
            Bounds2D bounds = new Bounds2D();

            element.ContributeBounds(bounds);

            if (bounds.Min.X > -limit && bounds.Min.Y > -limit && bounds.Max.X < limit && bounds.Max.Y < limit)
            {
                result.Add(element);
            }
        }

        return result;
    }

    /// <summary>
    /// For each region with image data, the MD5 of its bytes keys a cache of edge and fill kinds.
    /// Only the first region with a given hash is classified with ClassifyEdges, and later ones
    /// copy the stored kinds. counts ends up holding the number of regions per hash. Both
    /// dictionaries belong to the caller, so they can span several element lists.
    /// </summary>
    public static void RegisterImages(List<SheetElement> elements, Dictionary<string, Tuple<EdgeKind, FillKind>> kinds, Dictionary<string, int> counts)
    {
        foreach (SheetElement element in elements)
        {
            MapRegion region = element as MapRegion;
            if (region == null)
            {
                continue;
            }

            if (region.ImageData != null)
            {
                string hash = HashUtility.ComputeMd5Base64(region.ImageData);
                Tuple<EdgeKind, FillKind> known;

                if (kinds.TryGetValue(hash, out known))
                {
                    region.SetEdgeKind(known.Item1);
                    region.SetFillKind(known.Item2);
                }
                else
                {
                    region.ClassifyEdges();

                    kinds.Add(hash, new Tuple<EdgeKind, FillKind>(region.GetEdgeKind(), region.GetFillKind()));
                }
                if (!counts.ContainsKey(hash))
                {
                    counts.Add(hash, 1);
                }
                else
                {
                    counts[hash] += 1;
                }
            }
        }
    }

    /// <summary>
    /// Needs counts from RegisterImages over the same elements, because a hash is only processed
    /// when its group size equals its count. With a count of 3, the work happens at the third
    /// region with that hash. That region is re-encoded once, unless images already holds the hash,
    /// and all three then share its bytes with their edge kind reset to default. A group that never
    /// reaches its count keeps its own data.
    /// </summary>
    public static void DeduplicateImages(List<SheetElement> elements, Dictionary<string, int> counts, Dictionary<string, byte[]> images)
    {
        Dictionary<string, bool> coveredImages = new Dictionary<string, bool>();
        Dictionary<string, List<MapRegion>> groups = new Dictionary<string, List<MapRegion>>();

        for (int i = 0; i < elements.Count; i++)
        {
            MapRegion region = elements[i] as MapRegion;
            if (region == null || region.ImageData == null)
            {
                continue;
            }

            string hash = HashUtility.ComputeMd5Base64(region.ImageData);
            bool isCovered = false;
            int count = 0;
            counts.TryGetValue(hash, out count);
            coveredImages.TryGetValue(hash, out isCovered);
            // Hashes already found covered, hashes seen 10 or more times, and regions at or below
            // the default edge kind are skipped. Since processed members are reset to default, a
            // second pass leaves them alone.
            if (isCovered || count >= 10 || region.GetEdgeKind() <= default(EdgeKind))
            {
                continue;
            }

            if (IsCovered(elements, i, region))
            {
                // Add cannot meet a duplicate here, because a hash already marked covered is
                // skipped by the check above.
                coveredImages.Add(hash, true);
                continue;
            }

            List<MapRegion> group;
            if (groups.TryGetValue(hash, out group))
            {
                groups[hash].Add(region);
            }
            else
            {
                groups.Add(hash, new List<MapRegion> { region });
            }

            if (count != groups[hash].Count)
            {
                continue;
            }

            byte[] stored;
            if (!images.TryGetValue(hash, out stored))
            {
                // Only the last region of the group is re-encoded, and its new bytes become the
                // stored copy that the whole group shares.
                region.ReencodeImage();
                images.Add(hash, region.ImageData);
                foreach (MapRegion member in groups[hash])
                {
                    member.ImageData = region.ImageData;
                    member.SetEdgeKind(default(EdgeKind));
                }
                continue;
            }

            foreach (MapRegion member in groups[hash])
            {
                member.ImageData = stored;
                member.SetEdgeKind(default(EdgeKind));
            }
        }
    }

    /// <summary>
    /// Keeps non-image elements and image regions with the default fill kind. Drops regions whose
    /// fill kind is Empty, and keeps the other image regions only when IsCovered finds an earlier
    /// element over them. Order is preserved.
    /// </summary>
    public static List<SheetElement> DropCoveredImages(List<SheetElement> elements)
    {
        List<SheetElement> result = new List<SheetElement>();

        for (int i = 0; i < elements.Count; i++)
        {
            MapRegion region = elements[i] as MapRegion;
            if (region == null || region.ImageData == null || region.GetFillKind() == default(FillKind))
            {
                result.Add(elements[i]);
                continue;
            }

            if (region.GetFillKind() == FillKind.Empty)
            {
                continue;
            }

            Bounds2D bounds = new Bounds2D();
            region.ContributeBounds(bounds);
            if (!IsCovered(elements, i, region))
            {
                continue;
            }

            result.Add(elements[i]);
        }

        return result;
    }

    /// <summary>
    /// Only elements before index are examined, walking backwards, so list order decides coverage.
    /// The nearest earlier element whose bounds intersect usually decides the result. A line is
    /// skipped if ClassifyContainment on its ends against the region outline is negative; a region
    /// whose Order has low 24 bits 16777215 (red, green and blue all 255) is skipped; a region with
    /// edges is tested by containment; anything else that intersects counts as covered.
    /// </summary>
    private static bool IsCovered(List<SheetElement> elements, int index, MapRegion region)
    {
        Bounds2D bounds = new Bounds2D();
        region.ContributeBounds(bounds);
        bool covered = false;

        for (int j = index - 1; j >= 0; j--)
        {
            Bounds2D otherBounds = new Bounds2D();
            elements[j].ContributeBounds(otherBounds);
            if (bounds.Intersects(otherBounds))
            {
                LineShape segment = elements[j] as LineShape;
                if (segment != null)
                {
                    List<Double2> ends = new List<Double2>();
                    ends.Add(segment.Start);
                    ends.Add(segment.End);
                    List<List<Double2>> outline = new List<List<Double2>> { region.Points };
                    if (PolygonGeometry.ClassifyContainment(ends, outline, 1) < 0)
                    {
                        continue;
                    }
                    covered = true;
                    break;
                }

                MapRegion otherRegion = elements[j] as MapRegion;
                if (otherRegion != null)
                {
                    int red = (otherRegion.Order & 16711680) >> 16;
                    int green = (otherRegion.Order & 65280) >> 8;
                    int blue = otherRegion.Order & 255;

                    if (red == 255 && green == 255 && blue == 255)
                    {
                        continue;
                    }
                    if (otherRegion.EdgeIndices.Count > 0)
                    {
                        List<List<Double2>> outline = new List<List<Double2>> { region.Points };
                        if (PolygonGeometry.ClassifyContainment(otherRegion.Points, outline, 1) < 0)
                        {
                            continue;
                        }
                        covered = true;
                        break;
                    }
                }
                covered = true;
                break;
            }
        }

        return covered;
    }

    /// <summary>
    /// Matching is on the lower-cased extension. An unrecognized one returns unknown, which
    /// ParseDrawing sends down the DWG reader branch.
    /// </summary>
    internal static filetypes GetFileType(string path)
    {
        string extension = Path.GetExtension(path.ToLower());
        if (extension == StringResolver.Decode(344090301)) return filetypes.Dwg;
        if (extension == StringResolver.Decode(344089611)) return filetypes.Dwfx;
        if (extension == StringResolver.Decode(344109241)) return filetypes.Dgn;
        if (extension == StringResolver.Decode(344077238)) return filetypes.pdf;
        if (extension == StringResolver.Decode(344109222)) return filetypes.Dvg;

        return filetypes.unknown;
    }

    /// <summary>
    /// Loads with an empty allowed-names table, and the detected file type is discarded.
    /// </summary>
    public static void LoadFromXml(XElement xml, ref Page page, Func<string, bool> fileExists)
    {
        filetypes fileType;
        XmlConfigLoader.LoadConfig(xml, ref page, out fileType, new Dictionary<string, string[]>(), fileExists);
    }

    /// <summary>
    /// Reads lines from the same reader until the closing record, keeping only line and arc records
    /// and skipping the rest. The group takes its Order and Depth from its first element, and an
    /// empty group returns null. If the reader ends first, Split is called on null and throws, and
    /// ParseDrawing's per-line catch then discards the group.
    /// </summary>
    internal static NodeGroup ReadEntitiesFrom(TextReader reader, Double2 min, Double2 max, bool collectEndpoints, Dictionary<Double2, int> endpoints)
    {
        string line = reader.ReadLine();
        List<SheetElement> elements = new List<SheetElement>();

        while (line != StringResolver.Decode(344110015))
        {
            string[] fields = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (fields.Length >= 1)
            {
                if (fields[0] == StringResolver.Decode(344089688))
                {
                    ReadLineSegment(fields, elements, min, max, collectEndpoints, endpoints);
                }
                else if (fields[0] == StringResolver.Decode(344110369))
                {
                    ReadArc(fields, elements, min, max, collectEndpoints, endpoints);
                }
            }
            line = reader.ReadLine();
        }

        if (elements.Count > 0)
        {
            return new NodeGroup(elements, elements[0].Order, elements[0].Depth);
        }

        return null;
    }

    /// <summary>
    /// The window test is inclusive on both ends. Endpoints are stored by exact coordinates, so two
    /// segments meeting at the same point add it only once.
    /// </summary>
    private static void ReadLineSegment(string[] fields, List<SheetElement> elements, Double2 min, Double2 max, bool collectEndpoints, Dictionary<Double2, int> endpoints)
    {
        LineShape segment = LineShape.Parse(fields);

        if (IsInside(min, max, segment.Start))
        {
            if (IsInside(min, max, segment.End))
            {
                elements.Add(segment);
                if (collectEndpoints)
                {
                    endpoints[segment.Start] = 1;
                    endpoints[segment.End] = 1;
                }
            }
        }
    }

    private static void ReadArc(string[] fields, List<SheetElement> elements, Double2 min, Double2 max, bool collectEndpoints, Dictionary<Double2, int> endpoints)
    {
        ArcShape arc = ArcShape.Parse(fields);

        if (IsInside(min, max, arc.StartPoint))
        {
            if (IsInside(min, max, arc.EndPoint))
            {
                elements.Add(arc);
                if (collectEndpoints)
                {
                    endpoints[arc.StartPoint] = 1;
                    endpoints[arc.EndPoint] = 1;
                }
            }
        }
    }

    /// <summary>
    /// All polygons are flattened into Points one after another, and TriangleIndices is rebuilt
    /// from PointIndexer. EdgeIndices is left as it was, and an empty polygon list leaves the
    /// region with no points.
    /// </summary>
    private static void SetPolygons(MapRegion region, List<List<Double2>> polygons)
    {
        region.Points.Clear();
        region.TriangleIndices.Clear();
        foreach (List<Double2> polygon in polygons)
        {
            region.Points.AddRange(polygon);
        }

        foreach (int index in PointIndexer.ToIndices(polygons, default(ComparisonKind)))
        {
            region.TriangleIndices.Add(index);
        }
    }

    /// <summary>
    /// Field layout: [1] depth, [2] used as both order and layer, [3] width, [4] solid flag, [5]
    /// kind, then x,y pairs from index 6. Edges chain consecutive points without closing, so three
    /// points give the indices 0,1,1,2.
    /// </summary>
    private static void ReadRegionOutline(string[] fields, List<SheetElement> elements)
    {
        MapRegion region = new MapRegion(int.Parse(fields[2]), int.Parse(fields[2]), double.Parse(fields[3], NumberFormats.Invariant), int.Parse(fields[1]), null, false, null);
        for (int i = 6; i < fields.Length; i += 2)
        {
            region.Points.Add(new Double2(double.Parse(fields[i], NumberFormats.Invariant), double.Parse(fields[i + 1], NumberFormats.Invariant)));
        }

        for (int i = 0; i < region.Points.Count - 1; i++)
        {
            region.EdgeIndices.Add(i);
            region.EdgeIndices.Add(i + 1);
        }

        region.IsSolid = Convert.ToBoolean(int.Parse(fields[4]));
        region.Kind = (MapRegion.PlanKind)int.Parse(fields[5]);
        elements.Add(region);
    }

    /// <summary>
    /// Splits the curve at t = 0.5 (de Casteljau) until it is flat or reaches depth 12, so at most
    /// 4096 pieces are produced. Each cross product equals the chord length times a control point's
    /// distance from the chord, so the test compares (sum of distances) / chord length with
    /// tolerance. The 1E-09 keeps a zero chord from dividing by zero. Only end points are appended,
    /// so the caller must add the start point itself.
    /// </summary>
    private static void SubdivideBezier(Double2 start, Double2 control1, Double2 control2, Double2 end, MapRegion region, double tolerance, int depth)
    {
        double chord = start.DistanceSquaredTo(end);
        double distance1 = Math.Abs((end.X - start.X) * (start.Y - control1.Y) - (start.X - control1.X) * (end.Y - start.Y));
        double distance2 = Math.Abs((end.X - start.X) * (start.Y - control2.Y) - (start.X - control2.X) * (end.Y - start.Y));

        if ((distance1 + distance2) / (chord + 1E-09) > tolerance && depth < 12)
        {
            Double2 mid01 = (start + control1) / 2d;
            Double2 mid12 = (control1 + control2) / 2d;
            Double2 mid23 = (control2 + end) / 2d;
            Double2 mid012 = (mid01 + mid12) / 2d;
            Double2 mid123 = (mid12 + mid23) / 2d;
            Double2 middle = (mid012 + mid123) / 2d;
            SubdivideBezier(start, mid01, mid012, middle, region, tolerance, depth + 1);
            SubdivideBezier(middle, mid123, mid23, end, region, tolerance, depth + 1);
            return;
        }

        region.Points.Add(end);
    }

    /// <summary>
    /// Field layout: [1] depth, [2] order, [3] width, [4] cap style. The text after each ':' is one
    /// command: a kind, a start point, then extra coordinates. Within this method, line commands
    /// set IsClosed false and curve commands set it true, so a switch between the two kinds starts
    /// a new region.
    /// </summary>
    private static void ReadPath(string[] fields, string line, CurveSettings settings, List<SheetElement> elements)
    {
        int order = int.Parse(fields[2]);
        double width = double.Parse(fields[3], NumberFormats.Invariant);
        int depth = int.Parse(fields[1]);
        int capStyle = int.Parse(fields[4]);
        string[] parts = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

        List<MapRegion> paths = new List<MapRegion>();
        MapRegion current = new MapRegion(order, order, width, depth, null, false, null);

        foreach (string part in parts.Skip(1))
        {
            string[] values = part.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string kind = values[0];
            Double2 point = new Double2(double.Parse(values[1], NumberFormats.Invariant), double.Parse(values[2], NumberFormats.Invariant));

            bool startsNew;
            if (kind == StringResolver.Decode(344089688) && current.IsClosed)
            {
                startsNew = true;
            }
            else if (kind == StringResolver.Decode(344109267))
            {
                startsNew = !current.IsClosed;
            }
            else
            {
                startsNew = false;
            }

            // For example, a line command A,B,C followed by a curve command starting at C gives
            // startsNew = true and continues = true. Region [A,B,C] is stored, and a new region
            // starts at C, followed by the curve's points.
            bool continues = current.Points.Count > 0 && current.Points[current.Points.Count - 1] == point;

            if (current.Points.Count > 0)
            {
                if (startsNew || !continues)
                {
                    MapRegion previous = current;
                    paths.Add(current);
                    current = new MapRegion(order, order, width, depth, null, false, null);
                    // When there is a gap, a region that ended with a curve passes its last point
                    // on to the new region, and one that ended with a line is extended to the new
                    // start point instead.
                    if (!continues)
                    {
                        if (previous.IsClosed)
                        {
                            current.Points.Add(previous.Points.Last());
                        }
                        else
                        {
                            previous.Points.Add(point);
                        }
                    }
                    continues = false;
                }
            }

            if (!continues)
            {
                current.Points.Add(point);
            }

            if (kind == StringResolver.Decode(344089688))
            {
                current.IsClosed = false;
                for (int i = 3; i < values.Length; i += 2)
                {
                    current.Points.Add(new Double2(double.Parse(values[i], NumberFormats.Invariant), double.Parse(values[i + 1], NumberFormats.Invariant)));
                }
            }
            else if (kind == StringResolver.Decode(344109267))
            {
                current.IsClosed = true;
                Double2 control1 = new Double2(double.Parse(values[3], NumberFormats.Invariant), double.Parse(values[4], NumberFormats.Invariant));
                Double2 control2 = new Double2(double.Parse(values[5], NumberFormats.Invariant), double.Parse(values[6], NumberFormats.Invariant));
                Double2 end = new Double2(double.Parse(values[7], NumberFormats.Invariant), double.Parse(values[8], NumberFormats.Invariant));
                // Half the sum of the chord and the control polygon approximates the arc length.
                // For example, a length of 7 falls under 10 and uses a tolerance of 0.2, and a
                // length of 30 uses 0.01.
                double length = (point.DistanceTo(end) + point.DistanceTo(control1) + control1.DistanceTo(control2) + control2.DistanceTo(end)) / 2d;
                double chordHeight = 0.01;
                if (length < 3d)
                {
                    chordHeight = 0.35;
                }
                else if (length < 10d)
                {
                    chordHeight = 0.2;
                }
                else if (length < 25d)
                {
                    chordHeight = 0.1;
                }
                SubdivideBezier(point, control1, control2, end, current, chordHeight, 0);
            }
        }

        // The final open region is kept only if it holds points.
        if (current.Points.Count > 0)
        {
            paths.Add(current);
        }

        foreach (MapRegion path in paths)
        {
            // Cap style 2 pushes both ends outward by half the width (LineWidth / 2) along the end
            // direction. NaN means a zero-length end segment, and in that case the ends are left
            // unchanged. At least two points are needed here.
            if (capStyle == 2)
            {
                Double2 startDirection = path.Points[0] - path.Points[1];
                startDirection.Normalize();
                Double2 endDirection = path.Points[path.Points.Count - 1] - path.Points[path.Points.Count - 2];
                endDirection.Normalize();
                if (!double.IsNaN(startDirection.X) && !double.IsNaN(endDirection.X))
                {
                    path.Points[0] += startDirection * path.LineWidth * 0.5;
                    path.Points[path.Points.Count - 1] += endDirection * path.LineWidth * 0.5;
                }
            }
            capStyle = capStyle != 1 ? 0 : capStyle;
            // Only cap style 1 makes a path solid, and that later gives round caps in
            // AddBufferedRegion.
            path.IsSolid = Convert.ToBoolean(capStyle);
            ClipRegion(path, settings, elements);
        }
    }

    /// <summary>
    /// fields[1] is order and fields[2] is depth, and points start at index 4. n points give n - 1
    /// segments, and a single point gives none.
    /// </summary>
    private static void ReadSegments(string[] fields, List<SheetElement> elements)
    {
        List<Double2> points = new List<Double2>();
        for (int i = 4; i < fields.Length; i += 2)
        {
            points.Add(new Double2(double.Parse(fields[i], NumberFormats.Invariant), double.Parse(fields[i + 1], NumberFormats.Invariant)));
        }

        for (int i = 0; i < points.Count - 1; i++)
        {
            LineShape segment = new LineShape(points[i], points[i + 1], int.Parse(fields[1]), int.Parse(fields[2]), null);
            elements.Add(segment);
        }
    }

    /// <summary>
    /// Each ';'-separated ring is read with the same offsets, so every ring must repeat the header
    /// fields. The point count sits at index 5 and coordinates start at index 7; a count of 3 reads
    /// values 7 through 12.
    /// </summary>
    private static void ReadPolygonRegion(string[] fields, string line, List<SheetElement> elements)
    {
        string[] rings = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        MapRegion region = new MapRegion(int.Parse(fields[1]), int.Parse(fields[2]), double.Parse(fields[3], NumberFormats.Invariant), int.Parse(fields[4]), null, false, null);

        List<List<Double2>> polygons = new List<List<Double2>>();
        for (int i = 0; i < rings.Length; i++)
        {
            string[] values = rings[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

            int offset = 5;
            int count = int.Parse(values[offset]);
            polygons.Add(new List<Double2>());
            for (int j = 0; j < count; j++)
            {
                polygons[i].Add(new Double2(double.Parse(values[offset + 2 + j * 2], NumberFormats.Invariant), double.Parse(values[offset + 3 + j * 2], NumberFormats.Invariant)));
            }
        }

        SetPolygons(region, polygons);

        elements.Add(region);
    }

    /// <summary>
    /// fields[1] is the precision. After it, a marker token opens a new group and shifts the read
    /// position by one, so "precision, marker, x0, y0, x1, y1, marker, x2, y2" gives two groups. A
    /// pair that comes before any marker indexes group -1 and throws, so ParseDrawing drops the
    /// record and Settings stay unchanged.
    /// </summary>
    private static CurveSettings ReadCurveSettings(string[] fields)
    {
        CurveSettings settings = new CurveSettings();
        settings.Precision = int.Parse(fields[1]);

        for (int i = 0; 2 + i + 1 < fields.Length; i += 2)
        {
            if (fields[2 + i] == StringResolver.Decode(344109278))
            {
                settings.CurveGroups.Add(new List<Double2>());
                i++;
            }
            settings.CurveGroups[settings.CurveGroups.Count - 1].Add(new Double2(double.Parse(fields[2 + i], NumberFormats.Invariant), double.Parse(fields[2 + i + 1], NumberFormats.Invariant)));
        }

        return settings;
    }

    /// <summary>
    /// A zero-width region is replaced by one LineShape per pair of consecutive points and is not
    /// added itself. A stroked region gets chained edges, and becomes solid when its first and last
    /// points are equal.
    /// </summary>
    private static void AddRegion(MapRegion region, List<SheetElement> elements)
    {
        if (region.LineWidth == 0d)
        {
            for (int i = 0; i < region.Points.Count - 1; i++)
            {
                LineShape segment = new LineShape(region.Points[i], region.Points[i + 1], region.Order, region.Depth, null);
                elements.Add(segment);
            }

            return;
        }
        for (int i = 0; i < region.Points.Count - 1; i++)
        {
            region.EdgeIndices.Add(i);
            region.EdgeIndices.Add(i + 1);
        }
        if (region.Points[0] == region.Points[region.Points.Count - 1])
        {
            region.IsSolid = true;
        }

        elements.Add(region);
    }

    /// <summary>
    /// Builds one closed ring around the polyline: the forward side (from - offset), with round
    /// caps when solid, followed by the backward side (from + offset) reversed. The ring is then
    /// intersected with the page clip groups, and the result replaces the region's points.
    /// </summary>
    private static void AddBufferedRegion(MapRegion region, CurveSettings settings, List<SheetElement> elements)
    {
        List<Double2> backward = new List<Double2>();
        List<Double2> forward = new List<Double2>();

        // The number of steps in a round cap grows with the square root of the width. For example,
        // LineWidth = 16 gives 16 steps, spread evenly over pi / 17.
        int arcSteps = (int)(Math.Sqrt(region.LineWidth) * 4d);
        // arcSteps points are spread from startAngle + arcAngle up to startAngle + arcSteps *
        // arcAngle, which stays short of a full half-turn on each cap.
        float arcAngle = (float)(Math.PI / (arcSteps + 1));
        region.EdgeIndices.Clear();

        Double2 backwardStart = new Double2(0d, 0d);
        Double2 forwardStart = new Double2(0d, 0d);
        Double2 backwardEnd = new Double2(0d, 0d);
        Double2 forwardEnd = new Double2(0d, 0d);
        Double2 offset = new Double2(0d, 0d);
        Double2 from = new Double2(0d, 0d);
        Double2 to = new Double2(0d, 0d);

        for (int i = 0; i < region.Points.Count - 1; i++)
        {
            from = region.Points[i];
            to = region.Points[i + 1];
            bool reachedEnd = false;
            // Skips zero-length segments. If the whole polyline is one repeated point, a solid
            // region becomes a circle of diameter LineWidth, clipped to the curve groups, and a
            // non-solid one is dropped.
            while (from == to)
            {
                if (region.Points.Count == 2)
                {
                    if (region.IsSolid)
                    {
                        // A circle with LineWidth = 4 gets 16 vertices. If the width makes
                        // circleSteps 0, no circle points are produced.
                        int circleSteps = (int)(Math.Sqrt(region.LineWidth) * 8d);
                        float circleAngle = (float)(2d * Math.PI / circleSteps);

                        for (int k = 0; k < circleSteps; k++)
                        {
                            float x = (float)(region.Points[i].X + region.LineWidth * 0.5 * Math.Cos(k * circleAngle));
                            float y = (float)(region.Points[i].Y + region.LineWidth * 0.5 * Math.Sin(k * circleAngle));
                            backward.Add(new Double2(x, y));
                        }

                        PolygonSet circle = new PolygonSet(new List<List<Double2>> { backward });
                        PolygonSet clip = new PolygonSet(settings.CurveGroups);
                        List<List<Double2>> circlePolygons = clip.Intersect(circle, settings.Precision, false, settings.Resolution).ToNestedLists();
                        SetPolygons(region, circlePolygons);
                        elements.Add(region);
                    }
                    return;
                }

                // Repeated points are skipped. If only repeated points remain up to the end,
                // reachedEnd stops the segment loop, and the caps and closing use the last segment
                // that was built.
                i++;
                if (i + 1 > region.Points.Count - 1)
                {
                    reachedEnd = true;
                    break;
                }
                from = region.Points[i];
                to = region.Points[i + 1];
            }
            if (reachedEnd)
            {
                break;
            }

            // offset has length LineWidth / 2. It is built from the transposed segment direction
            // with Y negated, and the two sides of the segment are from ± offset and to ± offset.
            offset = Double2.Normalized((to - from).Transposed) * region.LineWidth * 0.5;
            offset.Y = -offset.Y;
            backwardStart = from + offset;
            forwardStart = from - offset;
            // The start cap is drawn only when the loop is at index 0, around the first point,
            // starting from the forward side's angle.
            if (region.IsSolid && i == 0)
            {
                Double2 direction = forwardStart - from;
                float startAngle = (float)Math.Atan2(direction.Y, direction.X);
                for (int k = arcSteps; k > 0; k--)
                {
                    float x = (float)(region.Points[i].X + region.LineWidth * 0.5 * Math.Cos(startAngle + k * arcAngle));
                    float y = (float)(region.Points[i].Y + region.LineWidth * 0.5 * Math.Sin(startAngle + k * arcAngle));
                    forward.Add(new Double2(x, y));
                }
            }
            backwardEnd = to + offset;
            forwardEnd = to - offset;
            forward.Add(forwardStart);
            forward.Add(forwardEnd);
            backward.Add(backwardStart);
            backward.Add(backwardEnd);
        }

        // The end cap is drawn around the last point, starting from the angle of backwardEnd as
        // seen from the last segment's end, so the ring closes from the forward side round to the
        // reversed backward side.
        if (region.IsSolid)
        {
            Double2 direction = backwardEnd - to;
            float endAngle = (float)Math.Atan2(direction.Y, direction.X);
            for (int k = arcSteps; k > 0; k--)
            {
                float x = (float)(region.Points[region.Points.Count - 1].X + region.LineWidth * 0.5 * Math.Cos(endAngle + k * arcAngle));
                float y = (float)(region.Points[region.Points.Count - 1].Y + region.LineWidth * 0.5 * Math.Sin(endAngle + k * arcAngle));
                forward.Add(new Double2(x, y));
            }
        }

        for (int k = backward.Count - 1; k > -1; k--)
        {
            forward.Add(backward[k]);
        }

        PolygonSet outline = new PolygonSet(new List<List<Double2>> { forward });
        PolygonSet clipSet = new PolygonSet(settings.CurveGroups);

        List<List<Double2>> polygons = clipSet.Intersect(outline, settings.Precision, false, settings.Resolution).ToNestedLists();
        SetPolygons(region, polygons);
        elements.Add(region);
    }

    /// <summary>
    /// With no clip groups, the region is added unchanged. Otherwise the order of checks is plain
    /// containment first, then containment against a boundary grown by half the width, and clipping
    /// only for what still crosses.
    /// </summary>
    private static void ClipRegion(MapRegion region, CurveSettings settings, List<SheetElement> elements)
    {
        if (settings.CurveGroups.Count > 0)
        {
            // ClassifyContainment here uses -1 for outside, 1 for inside and 0 for crossing.
            // Hairlines (LineWidth == 0) that lie fully outside are dropped right away. Stroked paths
            // are checked again against an expanded boundary, because their width can reach
            // inside.
            int containment = PolygonGeometry.ClassifyContainment(region.Points, settings.CurveGroups, settings.Precision);
            if (containment == -1)
            {
                if (region.LineWidth == 0d)
                {
                    return;
                }
            }

            if (containment == 1)
            {
                AddRegion(region, elements);
                return;
            }

            // For a width of 4, the tolerance is 2.001. The grown boundary is cached in the
            // settings and rebuilt only when the tolerance changes, so consecutive paths of equal
            // width reuse it until a new curve-settings record replaces the cache.
            float tolerance = (float)(region.LineWidth == 0d ? 0.001 : region.LineWidth / 2d + 0.001);
            if (settings.CachedGroups.Count == 0 || tolerance != settings.Tolerance)
            {
                settings.Tolerance = tolerance;
                PolygonSet groups = new PolygonSet(settings.CurveGroups);
                settings.CachedGroups = groups.Offset(tolerance, settings.Resolution).ToNestedLists();
            }

            int expanded = PolygonGeometry.ClassifyContainment(region.Points, settings.CachedGroups, settings.Precision);
            if (expanded == -1)
            {
                return;
            }

            if (expanded == 1)
            {
                AddRegion(region, elements);
                return;
            }

            // Wide strokes (LineWidth > 5) that cross the boundary are turned into a buffered outline
            // and clipped as area. Thinner ones are clipped as open polylines below.
            if (region.LineWidth > 5d && expanded == 0)
            {
                AddBufferedRegion(region, settings, elements);
                return;
            }

            // A thin crossing path is clipped as open polylines. If clipping leaves nothing, it
            // falls back to the buffered outline. Each piece becomes a new region that copies
            // order, layer, width and depth.
            if (expanded == 0)
            {
                PolygonSet path = new PolygonSet(region.Points);
                PolygonSet clip = new PolygonSet(settings.CurveGroups);
                List<List<Double2>> parts = clip.Intersect(path, settings.Precision, true, settings.Resolution).ToNestedLists();
                if (parts.Count == 0)
                {
                    AddBufferedRegion(region, settings, elements);
                    return;
                }

                for (int i = 0; i < parts.Count; i++)
                {
                    AddRegion(new MapRegion(region.Order, region.Layer, region.LineWidth, region.Depth, null, false, null) { Points = parts[i] }, elements);
                }
                return;
            }
        }
        else
        {
            AddRegion(region, elements);
        }
    }

    /// <summary>
    /// The text is split on a separator into blocks. AppendBlock then nests them under a single
    /// root element by their leading level numbers.
    /// </summary>
    private static XElement BuildBlockTree(string text)
    {
        XElement root = new XElement(StringResolver.Decode(344109257));
        AppendBlock(text.Split(new string[] { StringResolver.Decode(344109305) }, StringSplitOptions.RemoveEmptyEntries), 0, root);
        return root;
    }

    /// <summary>
    /// Block fields: [0] level, [1] a text attribute, [2..4] numeric attributes, and the text after
    /// the first separator as a further attribute. A deeper next block becomes a child, an equal
    /// one a sibling, and a shallower one climbs (level - nextLevel) parents. For levels 0,1,1,0,
    /// the fourth block climbs from the first block back to the root. Recursion is one call per
    /// block.
    /// </summary>
    private static void AppendBlock(string[] blocks, int index, XElement parent)
    {
        if (index > blocks.Length - 1)
        {
            return;
        }

        string[] fields = blocks[index].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string[] next = null;
        if (index < blocks.Length - 1)
        {
            next = blocks[index + 1].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }
        XElement block = new XElement(StringResolver.Decode(344109285));
        block.SetAttributeValue(StringResolver.Decode(344112918), fields[1]);
        block.SetAttributeValue(StringResolver.Decode(344112911), double.Parse(fields[2], NumberFormats.Invariant));
        block.SetAttributeValue(StringResolver.Decode(344112953), double.Parse(fields[3], NumberFormats.Invariant));
        block.SetAttributeValue(StringResolver.Decode(344112939), double.Parse(fields[4], NumberFormats.Invariant));
        int pathStart = blocks[index].IndexOf(StringResolver.Decode(344094366)) + 1;
        block.SetAttributeValue(StringResolver.Decode(344088258), blocks[index].Substring(pathStart));
        int level = int.Parse(fields[0]);
        int nextLevel = 0;
        if (next != null)
        {
            nextLevel = int.Parse(next[0]);
        }

        parent.Add(block);
        if (nextLevel > level)
        {
            AppendBlock(blocks, index + 1, block);
            return;
        }
        if (nextLevel == level)
        {
            AppendBlock(blocks, index + 1, parent);
            return;
        }

        XElement ancestor = parent;
        for (int i = nextLevel; i < level; i++)
        {
            ancestor = ancestor.Parent;
        }

        AppendBlock(blocks, index + 1, ancestor);
    }

    /// <summary>
    /// Only the file-name part of the record's path is used, joined to the source directory, and a
    /// missing file adds nothing. The anchor start is 7 + 2·anchorCount + extraCount + 1, so 4
    /// anchors and 2 extras start at 18. Image bytes are shared with earlier identical images by
    /// MD5.
    /// </summary>
    private static void ReadImageFile(string[] fields, string directory, string line, Dictionary<string, byte[]> images, List<SheetElement> elements, CurveSettings settings)
    {
        List<List<Double2>> clip = settings.CurveGroups;
        int nameStart = line.IndexOf(StringResolver.Decode(344094366)) + 1;
        string fileName = Path.GetFileName(line.Substring(nameStart));
        string file = string.Concat(directory, StringResolver.Decode(344073795), fileName);

        if (File.Exists(file))
        {
            MapRegion region = MapRegion.FromFields(fields, false);
            int anchorCount = int.Parse(fields[5]);
            int extraCount = int.Parse(fields[6]);
            int anchorStart = 7 + anchorCount * 2 + extraCount + 1;

            if (clip.Count > 0)
            {
                // The axes are taken from the region's corners before SetPolygons replaces Points.
                // With origin (0,0), corner (10,0) and top (0,5), the determinant is 50, mapU =
                // (0.1,0) and mapV = (0,0.2), so the clipped point (5,2.5) gets anchor (0.5,0.5).
                Double2 origin = region.Points[3];
                Double2 corner = region.Points[2];
                Double2 top = region.Points[0];
                Double2 axisU = corner - origin;
                Double2 axisV = top - origin;
                Double2 normalU = new Double2(axisV.Y, -axisV.X);
                Double2 normalV = new Double2(-axisU.Y, axisU.X);
                double inverse = 1d / (axisU.X * axisV.Y - axisV.X * axisU.Y);
                Double2 mapU = normalU * inverse;
                Double2 mapV = normalV * inverse;
                PolygonSet outline = new PolygonSet(new List<List<Double2>> { region.Points });
                PolygonSet clipSet = new PolygonSet(clip);
                List<List<Double2>> polygons = clipSet.Intersect(outline, 0, false, settings.Resolution).ToNestedLists();
                SetPolygons(region, polygons);
                // An image clipped away completely is not added.
                if (region.Points.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < region.Points.Count; i++)
                {
                    double u = mapU.X * (region.Points[i] - origin).X + mapU.Y * (region.Points[i] - origin).Y;
                    double v = mapV.X * (region.Points[i] - origin).X + mapV.Y * (region.Points[i] - origin).Y;
                    region.Anchors.Add(new Double2(u, v));
                }
            }
            else
            {
                for (int i = 0; i < anchorCount * 2; i += 2)
                {
                    region.Anchors.Add(new Double2(double.Parse(fields[anchorStart + i], NumberFormats.Invariant), double.Parse(fields[anchorStart + i + 1], NumberFormats.Invariant)));
                }
            }

            byte[] data = File.ReadAllBytes(file);
            string hash = HashUtility.ComputeMd5Base64(data);
            byte[] known;
            if (images.TryGetValue(hash, out known))
            {
                data = known;
            }
            else
            {
                images.Add(hash, data);
            }
            region.ImageData = data;
            elements.Add(region);
        }
    }

    /// <summary>
    /// The last field is a hex address and the one before it is the byte length, so the copy needs
    /// a live native buffer of that size. The buffer is freed only for DWG and DGN. Any other type
    /// throws after copying, and ParseDrawing's per-line catch swallows that, so the record yields
    /// nothing. The anchor start is 8 + extraCount + 2·anchorCount, the same position ReadImageFile
    /// uses.
    /// </summary>
    private static void ReadNativeImage(string[] fields, Dictionary<string, byte[]> images, List<SheetElement> elements, filetypes fileType)
    {
        IntPtr buffer = new IntPtr(Convert.ToInt64(fields[fields.Length - 1], 16));
        if (buffer == IntPtr.Zero)
        {
            return;
        }
        byte[] data = new byte[int.Parse(fields[fields.Length - 2])];
        Marshal.Copy(buffer, data, 0, int.Parse(fields[fields.Length - 2]));
        if (fileType == filetypes.Dwg || fileType == filetypes.Dgn)
        {
            DwgLoaderInterop.FreeBuffer(buffer);
        }
        else
        {
            throw new Exception(StringResolver.Decode(344112986));
        }
        MapRegion region = MapRegion.FromFields(fields, false);
        int anchorCount = int.Parse(fields[5]);
        int extraCount = int.Parse(fields[6]);
        int anchorStart = 6 + extraCount + 2 + anchorCount * 2;
        string hash = HashUtility.ComputeMd5Base64(data);
        if (images.ContainsKey(hash))
        {
            data = images[hash];
        }
        else
        {
            images.Add(hash, data);
        }

        region.ImageData = data;

        for (int i = 0; i < anchorCount * 2; i += 2)
        {
            region.Anchors.Add(new Double2(double.Parse(fields[anchorStart + i], NumberFormats.Invariant), double.Parse(fields[anchorStart + i + 1], NumberFormats.Invariant)));
        }

        elements.Add(region);
    }

    /// <summary>
    /// Two hex characters make one byte, so "0aFF" gives {10, 255}. A string of odd length throws
    /// on its final single character.
    /// </summary>
    public static byte[] HexToBytes(string hex)
    {
        return Enumerable.Range(0, hex.Length)
            .Where(x => x % 2 == 0)
            .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
            .ToArray();
    }

    /// <summary>
    /// Inclusive on all four sides, so a point exactly on the window edge counts as inside.
    /// </summary>
    private static bool IsInside(Double2 min, Double2 max, Double2 point)
    {
        if (point.X >= min.X && point.Y >= min.Y && point.X <= max.X)
        {
            return point.Y <= max.Y;
        }
        return false;
    }

    /// <summary>
    /// Writes raw text rather than an XML document: a header with the bounds and file type, then
    /// each link and each element as XML, each preceded by a separator, then a closing string. The
    /// bounds come from ContributeBounds over all elements, glyphs included.
    /// </summary>
    public static void WriteXmlFile(List<SheetElement> elements, List<PageLink> links, filetypes fileType, string path, double scale)
    {
        Bounds2D bounds = ComputeBounds(elements, false, true);

        using (StreamWriter streamWriter = new StreamWriter(path))
        {
            streamWriter.Write(StringResolver.Decode(344113002));
            streamWriter.Write(StringResolver.Decode(344113077) + bounds.Min.X.ToString(NumberFormats.Invariant) + StringResolver.Decode(344073742) + bounds.Min.Y.ToString(NumberFormats.Invariant) + StringResolver.Decode(344113099) + bounds.Max.X.ToString(NumberFormats.Invariant) + StringResolver.Decode(344073742) + bounds.Max.Y.ToString(NumberFormats.Invariant) + StringResolver.Decode(344113146) + fileType.ToString() + StringResolver.Decode(344113135));
            foreach (PageLink link in links)
            {
                streamWriter.Write(StringResolver.Decode(344112662) + new XElement(link.ToXElement()).ToString());
            }

            foreach (SheetElement element in elements)
            {
                streamWriter.Write(StringResolver.Decode(344112662) + new XElement(element.ToXml(true)).ToString());
            }

            streamWriter.Write(StringResolver.Decode(344112669));
        }
    }

    /// <summary>
    /// With null elements, only the root and its single attribute are returned, with no bounds,
    /// links or elements. Null links are treated as an empty list.
    /// </summary>
    public static XElement ToXmlElement(List<SheetElement> elements, List<PageLink> links)
    {
        XElement xElement = new XElement(StringResolver.Decode(344112703));

        xElement.Add(new XAttribute(StringResolver.Decode(344074823), StringResolver.Decode(344108346)));
        if (elements != null)
        {
            Bounds2D bounds = ComputeBounds(elements, false, true);

            xElement.Add(new XAttribute(StringResolver.Decode(344112725), bounds.Min.X.ToString(NumberFormats.Invariant) + StringResolver.Decode(344073742) + bounds.Min.Y.ToString(NumberFormats.Invariant)));
            xElement.Add(new XAttribute(StringResolver.Decode(344112704), bounds.Max.X.ToString(NumberFormats.Invariant) + StringResolver.Decode(344073742) + bounds.Max.Y.ToString(NumberFormats.Invariant)));
            foreach (PageLink link in links ?? new List<PageLink>())
            {
                xElement.Add(link.ToXElement());
            }

            foreach (SheetElement element in elements)
            {
                xElement.Add(element.ToXml(true));
            }
        }
        return xElement;
    }

    public static void ConvertFile(string source, string target, bool keepScale, bool useLayers, bool readGroups)
    {
        ConvertFileScaled(source, target, keepScale, useLayers, 1d, readGroups);
    }

    /// <summary>
    /// Only the first page is converted. The scale is applied after any drawing scale ParseDrawing
    /// has already used, then the serialized text passes through a fixed chain of string
    /// replacements before it is written.
    /// </summary>
    public static void ConvertFileScaled(string source, string target, bool keepScale, bool useLayers, double scale, bool readGroups)
    {
        Page page = LoadPagesWithOptions(source, false, keepScale, useLayers, readGroups, true, null, false, false)[0];
        foreach (SheetElement element in page.Entities)
        {
            element.SetScale(scale);
        }

        string contents = ToXmlElement(page.Entities, page.PageLinks).ToString().Replace(StringResolver.Decode(344112755), StringResolver.Decode(344112762)).Replace(StringResolver.Decode(344112740), StringResolver.Decode(344112787)).Replace(StringResolver.Decode(344112797), StringResolver.Decode(344112772)).Replace(StringResolver.Decode(344112822), StringResolver.Decode(344112830)).Replace(StringResolver.Decode(344112809), StringResolver.Decode(344112848)).Replace(StringResolver.Decode(344112834), StringResolver.Decode(344112842)).Replace(StringResolver.Decode(344112885), StringResolver.Decode(344112892));
        File.WriteAllText(target, contents);
    }

    /// <summary>
    /// The same as ConvertFileScaled except that the caller chooses whether to vectorize.
    /// </summary>
    public static void ConvertFileScaledWithFlag(string source, string target, bool keepScale, bool useLayers, double scale, bool readGroups, bool vectorize)
    {
        Page page = LoadPagesWithOptions(source, false, keepScale, useLayers, readGroups, vectorize, null, false, false)[0];
        foreach (SheetElement element in page.Entities)
        {
            element.SetScale(scale);
        }

        string contents = ToXmlElement(page.Entities, page.PageLinks).ToString().Replace(StringResolver.Decode(344112755), StringResolver.Decode(344112762)).Replace(StringResolver.Decode(344112740), StringResolver.Decode(344112787)).Replace(StringResolver.Decode(344112797), StringResolver.Decode(344112772)).Replace(StringResolver.Decode(344112822), StringResolver.Decode(344112830)).Replace(StringResolver.Decode(344112809), StringResolver.Decode(344112848)).Replace(StringResolver.Decode(344112834), StringResolver.Decode(344112842)).Replace(StringResolver.Decode(344112885), StringResolver.Decode(344112892));
        File.WriteAllText(target, contents);
    }

    public static string ReplacePattern(string text, string replacement)
    {
        string format = StringResolver.Decode(344112878);
        return Regex.Replace(text, format, replacement);
    }

    /// <summary>
    /// A blank string or the sentinel value returns an empty string. Group 1 (the year) must parse,
    /// or a FormatException is thrown. The other groups fall back to 0 when missing, and a missing
    /// month or day makes the DateTime constructor throw. One timezone sign adds the offset and the
    /// other subtracts it, and the result is formatted with the current culture.
    /// </summary>
    private static string ParsePdfDate(string text)
    {
        if (string.IsNullOrWhiteSpace(text) || text == StringResolver.Decode(344112424))
        {
            return string.Empty;
        }

        string pattern = StringResolver.Decode(344112469);
        Match match = Regex.Match(text, pattern);
        int year = int.Parse(match.Groups[1].Value);
        int month;
        int.TryParse(match.Groups[2].Value, out month);
        int day;
        int.TryParse(match.Groups[3].Value, out day);
        int hour;
        int.TryParse(match.Groups[4].Value, out hour);
        int minute;
        int.TryParse(match.Groups[5].Value, out minute);
        int second;
        int.TryParse(match.Groups[6].Value, out second);
        string timezone = match.Groups[7]?.Value;
        int zoneHours;
        int.TryParse(match.Groups[8].Value, out zoneHours);
        int zoneMinutes;
        int.TryParse(match.Groups[9].Value, out zoneMinutes);

        DateTime date = new DateTime(year, month, day, hour, minute, second);
        if (timezone == StringResolver.Decode(344077214))
        {
            date = date.AddHours(zoneHours).AddMinutes(zoneMinutes);
        }
        else if (timezone == StringResolver.Decode(344105407))
        {
            date = date.AddHours(-zoneHours).AddMinutes(-zoneMinutes);
        }

        return date.ToString();
    }

    /// <summary>
    /// One loaded page. ParseDrawing fills Entities, Offset, PageLinks (set to null when empty) and
    /// Settings, while LabelIndices has the shape CollectTextIndices returns.
    /// </summary>
    public sealed class Page
    {
        public List<SheetElement> Entities;
        public List<SheetElement> SecondaryEntities;
        public Double2? Offset;
        public List<PageLink> PageLinks;
        public List<KeyValuePair<Glyph, int>> LabelIndices;
        public CurveSettings Settings;

        public Page()
        {
            Entities = new List<SheetElement>();
            PageLinks = new List<PageLink>();
            LabelIndices = new List<KeyValuePair<Glyph, int>>();
            Settings = new CurveSettings();
        }

        /// <summary>
        /// The given lists are stored by reference, so later changes by the caller show through,
        /// and either one may be null.
        /// </summary>
        public Page(List<SheetElement> entities, List<PageLink> links)
        {
            Entities = entities;
            PageLinks = links;
            LabelIndices = new List<KeyValuePair<Glyph, int>>();
            Settings = new CurveSettings();
        }

        /// <summary>
        /// True when some element has a Depth in range whose link is present and not enabled.
        /// Negative depths, depths out of range and null links are all skipped.
        /// </summary>
        public bool HasActiveLink()
        {
            if (Entities == null || PageLinks == null)
            {
                return false;
            }

            foreach (SheetElement element in Entities)
            {
                if (element.Depth < 0)
                {
                    continue;
                }

                if (element.Depth < PageLinks.Count)
                {
                    PageLink link = PageLinks[element.Depth];
                    if (link == null || link.IsEnabled)
                    {
                        continue;
                    }
                    return true;
                }
            }

            return false;
        }
    }

    public sealed class PageLink
    {
        public int PageIndex;
        public bool IsEnabled;
        public string Destination;

        /// <summary>
        /// Writes the prefix, 0 or 1, a separator, and the destination with that separator replaced
        /// inside it. A null Destination throws.
        /// </summary>
        public override string ToString()
        {
            string prefix = StringResolver.Decode(344109464);
            int enabled = IsEnabled ? 1 : 0;
            return prefix + enabled.ToString() + StringResolver.Decode(344073742) + Destination.Replace(StringResolver.Decode(344073742), StringResolver.Decode(344075404));
        }

        public XElement ToXElement()
        {
            return new XElement(StringResolver.Decode(344107590),
                new XAttribute(StringResolver.Decode(344077602), ReplacePattern(Destination, StringResolver.Decode(344075404))),
                new XAttribute(StringResolver.Decode(344107634), IsEnabled.ToString()));
        }

        /// <summary>
        /// IsEnabled is set when fields[2] + fields[3] is positive: 0 and 1 give true, and -1 and 1
        /// give false. The destination is the text after the first separator, or the whole line if
        /// there is none.
        /// </summary>
        public static PageLink Parse(string[] fields, string line)
        {
            PageLink link = new PageLink();
            link.PageIndex = int.Parse(fields[1], NumberFormats.Invariant);
            link.IsEnabled = int.Parse(fields[2], NumberFormats.Invariant) + int.Parse(fields[3], NumberFormats.Invariant) > 0;
            int start = line.IndexOf(StringResolver.Decode(344094366)) + 1;
            link.Destination = line.Substring(start);
            return link;
        }
    }

    /// <summary>
    /// CurveGroups are the clip polygons for paths and images. Tolerance and CachedGroups form
    /// ClipRegion's cache of the grown boundary. Precision and Resolution are passed to containment
    /// and polygon operations, and ParseDrawing caps Resolution at 8.
    /// </summary>
    public sealed class CurveSettings
    {
        public float Tolerance;
        public List<List<Double2>> CurveGroups = new List<List<Double2>>();
        public List<List<Double2>> CachedGroups = new List<List<Double2>>();
        public int Precision = 1;
        public int Resolution = 8;
    }

    public enum filetypes
    {
        /// <summary>
        /// unknown is the default value, and a file of unknown type is read through the DWG reader
        /// branch of ParseDrawing.
        /// </summary>
        unknown,
        Dwg,
        Dgn,
        Dwfx,
        pdf,
        Dvg
    }
}
