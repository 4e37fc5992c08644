/*
 * Holds one drawable region as a list of points plus two index lists into it, edge pairs for
 * outlines and triangle indices for fills, with optional image bytes and anchor points. Regions
 * are built from a flat field array in FromFields, from rings appended with AddRing or AddRings,
 * or from XML written by ToXml; the ring paths append points first and then add indices offset by
 * the earlier point count. SetPoint and SetScale move the points afterwards. ClassifyEdges reads
 * the image's pixels and stores edge and fill kinds, which the getters return and the setters
 * overwrite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SkiaSharp;


internal sealed partial class MapRegion : SheetElement
{
    public int Layer;
    public byte[] ImageData;
    public double LineWidth;
    public PlanKind Kind;
    public bool IsClosed;
    private EdgeKind edgeKind;
    private FillKind fillKind;
    /// <summary>
    /// Every entry in TriangleIndices and EdgeIndices is a position in this list, so points cannot
    /// be removed or reordered without rewriting both index lists.
    /// </summary>
    public List<Double2> Points = new List<Double2>();
    public List<int> TriangleIndices = new List<int>();
    /// <summary>
    /// Read as consecutive pairs, each pair one outline segment; the ring methods add k − 1 pairs
    /// for a ring of k points.
    /// </summary>
    public List<int> EdgeIndices = new List<int>();
    /// <summary>
    /// Written to and read from XML only when ImageData is present.
    /// </summary>
    public List<Double2> Anchors = new List<Double2>();
    /// <summary>
    /// ToXml writes an attribute only when this is false, and FromXml clears it whenever that
    /// attribute exists, whatever its value.
    /// </summary>
    public bool IsSolid = true;

    public MapRegion(int order, int layer, double lineWidth, int depth, byte[] imageData = null, bool isClosed = false, uint? groupId = null)
    {
        this.Order = order;
        this.Layer = layer;
        this.LineWidth = lineWidth;
        this.Depth = depth;
        this.ImageData = imageData;
        this.IsClosed = isClosed;
        this.GroupId = groupId;
    }
    /// <summary>
    /// Only Points move; Anchors stay where they are.
    /// </summary>
    public override void SetPoint(Double2 offset)
    {
        // translate all points
        for (int i = 0; i < Points.Count; i++)
        {
            Points[i] += offset;
        }
    }
    public override void SetScale(double factor)
    {
        // scale all points
        for (int i = 0; i < Points.Count; i++)
        {
            Points[i] *= factor;
        }
        // LineWidth follows the point scaling so the stored width stays in step with the geometry.
        LineWidth *= factor;
    }

    /// <summary>
    /// Every stored point counts, including points no index refers to; with no points the box is
    /// left as it was.
    /// </summary>
    public override void FillBounds(Bounds2D box)
    {
        foreach (Double2 point in Points)
        {
            box.ExpandToInclude(point);
        }
    }

    /// <summary>
    /// Emits one point per edge-index entry, so a vertex shared by two segments appears twice, and
    /// appends this region's Order for each point so the two lists stay the same length and
    /// aligned.
    /// </summary>
    public override void CollectGeometry(ref List<Double2> points, ref List<int> ids, Bounds2D box)
    {
        foreach (int i in EdgeIndices)
        {
            points.Add(Points[i]);
            ids.Add(Order);
        }
    }

    /// <summary>
    /// returns a string with the points, edge indices and triangle indices of the region
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Points, edge indices and triangle indices follow a decoded prefix in that order, split
        // by the same decoded separator.
        string ret = StringResolver.Decode(344110221);
        ret += JoinList(Points);
        ret += StringResolver.Decode(344065291);
        ret += JoinList(EdgeIndices);
        ret += StringResolver.Decode(344065291);
        ret += JoinList(TriangleIndices);
        return ret;
    }

    /// <summary>
    /// Field layout: [1] order, [2] layer, [3] line width, [4] depth, [5] point count n, [6] number of
    /// polygon fields, then 2n coordinates, then polygons, each a vertex count followed by that
    /// many point indices.
    /// </summary>
    internal static MapRegion FromFields(string[] data, bool upscale)
    {
        // data[0] is not read; an unparsable field throws FormatException and a short array throws
        // IndexOutOfRangeException.
        MapRegion region = new MapRegion(int.Parse(data[1]), int.Parse(data[2]), double.Parse(data[3], NumberFormats.InvariantCulture), int.Parse(data[4]), null, false);
        // Upscaling sets the top eight bits of Order and Layer, e.g. Order 5 becomes 0xFF000005,
        // which reads back as the negative int -16777211.
        if (upscale)
        {
            region.Order = (int)((uint)region.Order | 0xFF000000U);
            region.Layer = (int)((uint)region.Layer | 0xFF000000U);
        }
        // With these positions the first point's X and Y are data[7] and data[8], and point i sits
        // at data[7 + 2i].
        int pointCountIndex = 5;
        int fieldCountIndex = 6;
        int pointCount = int.Parse(data[pointCountIndex]);
        int fieldCount = int.Parse(data[fieldCountIndex]);
        for (int i = 0; i < pointCount; i++)
        {
            region.Points.Add(new Double2(double.Parse(data[pointCountIndex + 2 + i * 2], NumberFormats.InvariantCulture), double.Parse(data[pointCountIndex + 3 + i * 2], NumberFormats.InvariantCulture)));
        }
        int fieldsRead = 0;
        // Polygons start right after the coordinates, e.g. at data[15] for four points. With
        // fieldCount 9, the fields 3 0 1 2 4 0 1 2 3 are read as one triangle copied as is and one
        // quad sent through PointIndexer.
        int polygonStart = fieldCountIndex + 1 + pointCount * 2;
        // One ring list is reused for every non-triangle polygon and cleared before each, since
        // PointIndexer takes a list of rings.
        List<List<Double2>> rings = new List<List<Double2>>();
        rings.Add(new List<Double2>());
        // fieldCount counts fields, not polygons: every count and index read advances fieldsRead, so a
        // triangle takes four fields.
        while (fieldCount > fieldsRead)
        {
            int vertexCount = int.Parse(data[polygonStart + fieldsRead++]);
            // A negative count is read the same as its absolute value.
            vertexCount = Math.Abs(vertexCount);
            if (vertexCount == 3)
            {
                region.TriangleIndices.Add(int.Parse(data[polygonStart + fieldsRead++]));
                region.TriangleIndices.Add(int.Parse(data[polygonStart + fieldsRead++]));
                region.TriangleIndices.Add(int.Parse(data[polygonStart + fieldsRead++]));
            }
            else
            {
                rings[0].Clear();
                int[] ringIndices = new int[vertexCount];
                for (int j = 0; j < vertexCount; j++)
                {
                    ringIndices[j] = int.Parse(data[polygonStart + fieldsRead++]);
                    // An index outside Points throws ArgumentOutOfRangeException.
                    rings[0].Add(region.Points[ringIndices[j]]);
                }
                foreach (int corner in PointIndexer.ToIndices(rings, default(ComparisonKind)))
                {
                    // The triangulator returns positions within the ring, which are mapped back
                    // through ringIndices to indices into Points.
                    region.TriangleIndices.Add(ringIndices[corner]);
                }
            }
        }
        return region;
    }

    /// <summary>
    /// Appends the ring's points, then optionally k − 1 edge pairs and a triangulation, all offset
    /// by the point count before the call. A closing point equal to the first still lands in Points
    /// and in the last edge, but is removed from the caller's own list before triangulating, so the
    /// triangulator sees an open ring whose indices match the first k − 1 appended points. An empty
    /// ring throws ArgumentOutOfRangeException at that check.
    /// </summary>
    public void AddRing(List<Double2> ring, bool addEdges, bool triangulate)
    {
        int offset = Points.Count;
        Points.AddRange(ring);
        if (addEdges)
        {
            for (int i = 0; i < ring.Count - 1; i++)
            {
                EdgeIndices.Add(i + offset);
                EdgeIndices.Add(i + 1 + offset);
            }
        }
        if (ring[ring.Count - 1] == ring[0])
        {
            ring.RemoveAt(ring.Count - 1);
        }
        if (triangulate)
        {
            foreach (int index in new Triangulator().Triangulate(ring.ToArray(), false))
            {
                TriangleIndices.Add(index + offset);
            }
        }
    }

    public void AddRings(List<List<Double2>> rings, bool addEdges, bool triangulate)
    {
        if (!addEdges && !triangulate)
        {
            return;
        }
        foreach (List<Double2> ring in rings)
        {
            // Drops consecutive duplicates in place in the caller's lists, e.g. A A B C C becomes
            // A B C; a last point equal to the first is kept, since only neighbours are compared.
            int i = 1;
            while (i < ring.Count)
            {
                if (ring[i - 1] == ring[i])
                {
                    ring.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        if (!addEdges)
        {
            // Without edges, rings of two or fewer points are dropped into a new list, so the
            // caller's list keeps them; with edges they stay and also reach the triangulator.
            rings = rings.Where(ring => ring.Count > 2).ToList();
        }
        int offset = Points.Count;
        foreach (List<Double2> ring in rings)
        {
            if (addEdges)
            {
                for (int i = 0; i < ring.Count - 1; i++)
                {
                    // Uses Points.Count before this ring's AddRange, so each ring's segments point
                    // at its own points.
                    EdgeIndices.Add(Points.Count + i);
                    EdgeIndices.Add(Points.Count + i + 1);
                }
            }
            Points.AddRange(ring);
        }
        if (triangulate)
        {
            // The result is treated as positions in all rings laid end to end, in the order they
            // were appended to Points, so one offset shifts them all, e.g. with 10 earlier points,
            // position 6 becomes 16.
            int[] indices = PointIndexer.ToIndices(rings, default(ComparisonKind));
            if (offset > 0)
            {
                indices = Array.ConvertAll(indices, index => index + offset);
            }
            TriangleIndices.AddRange(indices);
        }
    }

    /// <summary>
    /// Draws the image onto an opaque white bitmap of the same size and stores the result as PNG
    /// bytes, so transparent pixels come back white; with no image data nothing happens.
    /// </summary>
    public void ReencodeImage()
    {
        if (ImageData != null)
        {
            using (SKBitmap source = SKBitmap.Decode(ImageData))
            {
                SKBitmap target = new SKBitmap(source.Width, source.Height, true);
                SKCanvas canvas = new SKCanvas(target);
                canvas.Clear(SKColors.White);
                canvas.DrawBitmap(source, 0f, 0f, null);
                SKData data = target.Encode(SKEncodedImageFormat.Png, 1);
                ImageData = data.ToArray();
                canvas.Dispose();
                target.Dispose();
                source.Dispose();
            }
        }
    }

    /// <summary>
    /// Scans the pixels once to set edgeKind and possibly fillKind. edgeKind is not reset first, so
    /// a call starts from whatever is stored. Any exception, including a failed decode, is caught
    /// and leaves both kinds as they stood at that moment.
    /// </summary>
    public unsafe void ClassifyEdges()
    {
        try
        {
            using (SKBitmap bitmap = SKBitmap.Decode(ImageData))
            {
                // Only images with a known alpha type and at least four bytes per pixel per row
                // are scanned, because the pointer walk steps four bytes per pixel.
                if (bitmap.AlphaType != SKAlphaType.Unknown && bitmap.RowBytes >= bitmap.Width * 4)
                {
                    Bounds2D bounds = new Bounds2D();
                    ContributeBounds(bounds);
                    // Bounds area times 1000, used to relate pixel count to region size; a
                    // zero-area region gives infinite density, so the irregular ratio stays zero.
                    double area = Math.Abs(bounds.Max.X - bounds.Min.X) * Math.Abs(bounds.Max.Y - bounds.Min.Y) * 1000d;
                    int irregularPixels = 0;
                    double pixelsPerArea = bitmap.Width * bitmap.Height / area;
                    // These stay true only while every pixel so far is near-white, each colour
                    // channel 253 or more, or nearly transparent, alpha 2 or less.
                    bool isTransparent = true;
                    bool isWhite = true;
                    if (bitmap.AlphaType == SKAlphaType.Premul || bitmap.AlphaType == SKAlphaType.Unpremul)
                    {
                        byte* pixel = (byte*)bitmap.GetPixels().ToPointer();
                        for (int row = 0; row < bitmap.Height; row++)
                        {
                            for (int column = 0; column < bitmap.Width; column++)
                            {
                                if (isWhite)
                                {
                                    if (pixel[0] < 253 || pixel[1] < 253 || pixel[2] < 253)
                                    {
                                        isWhite = false;
                                    }
                                }
                                if (isTransparent && pixel[3] > 2)
                                {
                                    isTransparent = false;
                                }
                                // Alpha below 14 marks Sharp unless Smooth was already seen; alpha
                                // 14 to 229 marks Smooth and, when HasAlphaStep finds no step,
                                // counts the pixel as irregular.
                                if (edgeKind != EdgeKind.Irregular)
                                {
                                    if (pixel[3] < 14)
                                    {
                                        if (edgeKind != EdgeKind.Smooth)
                                        {
                                            edgeKind = EdgeKind.Sharp;
                                        }
                                    }
                                    else if (pixel[3] < 230)
                                    {
                                        edgeKind = EdgeKind.Smooth;
                                        if (!HasAlphaStep(1, bitmap, row, column, pixel))
                                        {
                                            irregularPixels++;
                                            // The threshold scales with density: a 4000 × 4000
                                            // image over bounds 0.01 by 0.01 gives area 0.1 and
                                            // 1.6e8 pixels per unit, so Irregular needs more than
                                            // 8000 irregular pixels.
                                            if (irregularPixels / pixelsPerArea > 5e-05)
                                            {
                                                edgeKind = EdgeKind.Irregular;
                                            }
                                        }
                                    }
                                }
                                else if (!isWhite && !isTransparent)
                                {
                                    // Once Irregular is set and the image is neither white nor
                                    // transparent, nothing more can change, so the scan ends early
                                    // and fillKind is left untouched.
                                    bitmap.Dispose();
                                    return;
                                }
                                pixel += 4;
                            }
                            pixel += bitmap.RowBytes - bitmap.Width * 4;
                        }
                    }
                    else
                    {
                        // Other alpha types count as opaque, so only whiteness is tracked, and the
                        // first non-white pixel ends the call without changing either kind.
                        isTransparent = false;
                        byte* pixel = (byte*)bitmap.GetPixels().ToPointer();
                        for (int row = 0; row < bitmap.Height; row++)
                        {
                            for (int column = 0; column < bitmap.Width; column++)
                            {
                                if (isWhite)
                                {
                                    if (pixel[0] < 253 || pixel[1] < 253 || pixel[2] < 253)
                                    {
                                        isWhite = false;
                                    }
                                }
                                if (!isWhite)
                                {
                                    bitmap.Dispose();
                                    return;
                                }
                                pixel += 4;
                            }
                            pixel += bitmap.RowBytes - bitmap.Width * 4;
                        }
                    }
                    if (isWhite)
                    {
                        fillKind = FillKind.Foreground;
                    }
                    // Checked after the white test, so an image that is both white and transparent
                    // ends as NoFill.
                    if (isTransparent)
                    {
                        fillKind = FillKind.NoFill;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Checks the in-bounds pixels within radius of the current one, reading each neighbour by raw
    /// row offset and the pixel mirrored through the centre by GetPixel. It reports a step when a
    /// neighbour's alpha is at least 10 higher and the mirror is not within 9 of the centre, or at
    /// least 10 lower and the mirror is also at least 10 lower; an out-of-bounds mirror also
    /// counts. E.g. centre 100, neighbour 200: mirror 20 gives true, mirror 100 moves on.
    /// </summary>
    private unsafe bool HasAlphaStep(int radius, SKBitmap bitmap, int row, int column, byte* pixel)
    {
        int alpha = pixel[3];
        for (int dy = -radius; dy < radius + 1; dy++)
        {
            if (row + dy >= 0 && row + dy <= bitmap.Height - 1)
            {
                for (int dx = -radius; dx < radius + 1; dx++)
                {
                    if (column + dx >= 0 && column + dx <= bitmap.Width - 1)
                    {
                        byte* neighbour = pixel + dy * bitmap.RowBytes + dx * 4;
                        if (neighbour[3] >= alpha + 10)
                        {
                            if (row - dy >= 0 && row - dy <= bitmap.Height - 1 && column - dx >= 0 && column - dx <= bitmap.Width - 1)
                            {
                                if (bitmap.GetPixel(column - dx, row - dy).Alpha > alpha - 10)
                                {
                                    if (bitmap.GetPixel(column - dx, row - dy).Alpha < alpha + 10)
                                    {
                                        continue;
                                    }
                                }
                            }
                            return true;
                        }
                        else if (neighbour[3] <= alpha - 10)
                        {
                            if (row - dy >= 0 && row - dy <= bitmap.Height - 1 && column - dx >= 0 && column - dx <= bitmap.Width - 1)
                            {
                                if (bitmap.GetPixel(column - dx, row - dy).Alpha > alpha - 10)
                                {
                                    continue;
                                }
                            }
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Used for index lists; point lists use the overload below, which C# picks for
    /// List&lt;Double2&gt;.
    /// </summary>
    private static string JoinList<T>(List<T> values)
    {
        // The separator goes before every item except the first; an empty list gives empty text.
        StringBuilder sb = new StringBuilder();
        bool first = true;
        foreach (T value in values)
        {
            if (!first)
            {
                sb.Append(StringResolver.Decode(344106979));
            }
            first = false;
            sb.Append(value.ToString());
        }
        return sb.ToString();
    }

    private static string JoinList(List<Double2> points)
    {
        StringBuilder sb = new StringBuilder();
        bool first = true;
        foreach (Double2 point in points)
        {
            if (!first)
            {
                sb.Append(StringResolver.Decode(344106979));
            }
            first = false;
            // FromXml splits these lists on commas and parses each piece as one point, so this
            // format and the separator must round-trip that way.
            sb.Append(point.ToFormattedString(StringResolver.Decode(344087009)));
        }
        return sb.ToString();
    }

    /// <summary>
    /// returns an xml element with the properties of the region
    /// </summary>
    /// <param name="includeDepth"></param>
    /// <returns></returns>
    public override XElement ToXml(bool includeDepth)
    {
        // XElement skips null content, so each optional attribute is written only when its
        // condition holds: depth on request, the solid flag only when false, Kind only when
        // non-zero, IsClosed only when true and GroupId when it has a value.
        XElement element = new XElement(StringResolver.Decode(344108681), new object[]
        {
            new XAttribute(StringResolver.Decode(344110512), Order.ToString()),
            new XAttribute(StringResolver.Decode(344110265), Layer.ToString()),
            new XAttribute(StringResolver.Decode(344110251), LineWidth.ToString(CultureInfo.InvariantCulture)),
            new XAttribute(StringResolver.Decode(344110299), JoinList(Points)),
            new XAttribute(StringResolver.Decode(344110276), JoinList(TriangleIndices)),
            new XAttribute(StringResolver.Decode(344110324), JoinList(EdgeIndices)),
            includeDepth ? new XAttribute(StringResolver.Decode(344107640), Depth.ToString()) : null,
            IsSolid ? null : new XAttribute(StringResolver.Decode(344110304), 0),
            (int)Kind != 0 ? new XAttribute(StringResolver.Decode(344109842), (int)Kind) : null,
            IsClosed ? new XAttribute(StringResolver.Decode(344109827), IsClosed.ToString()) : null,
            (!GroupId.HasValue) ? null : new XAttribute(StringResolver.Decode(344066222), GroupId.Value.ToString())
        });
        // Anchors go out only with image data, matching FromXml, which reads them only then.
        if (ImageData != null)
        {
            element.Add(new XAttribute(StringResolver.Decode(344109836), Convert.ToBase64String(ImageData)));
            if (Anchors.Count > 0)
            {
                element.Add(new XAttribute(StringResolver.Decode(344109858), JoinList(Anchors)));
            }
        }
        return element;
    }

    internal static MapRegion FromXml(XElement element, int depth)
    {
        // Depth comes from the caller, not from any depth attribute ToXml wrote. A missing order,
        // layer, width, points, triangles or edges attribute throws NullReferenceException.
        MapRegion region = new MapRegion(int.Parse(element.Attribute(StringResolver.Decode(344110512)).Value), int.Parse(element.Attribute(StringResolver.Decode(344110265)).Value), double.Parse(element.Attribute(StringResolver.Decode(344110251)).Value, CultureInfo.InvariantCulture), depth, null, false);
        if (element.Attribute(StringResolver.Decode(344066222)) != null)
        {
            region.GroupId = uint.Parse(element.Attribute(StringResolver.Decode(344066222)).Value);
        }
        string[] points = element.Attribute(StringResolver.Decode(344110299)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] triangles = element.Attribute(StringResolver.Decode(344110276)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] edges = element.Attribute(StringResolver.Decode(344110324)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        region.Points = points.Select(text => Double2.Parse(text)).ToList();
        region.TriangleIndices = triangles.Select(text => int.Parse(text)).ToList();
        region.EdgeIndices = edges.Select(text => int.Parse(text)).ToList();
        if (element.Attribute(StringResolver.Decode(344110304)) != null)
        {
            region.IsSolid = false;
        }
        if (element.Attribute(StringResolver.Decode(344109842)) != null)
        {
            region.Kind = (PlanKind)int.Parse(element.Attribute(StringResolver.Decode(344109842)).Value);
        }
        XAttribute closedAttribute = element.Attribute(StringResolver.Decode(344109827));
        if (closedAttribute != null)
        {
            // A value that does not parse as a boolean leaves IsClosed false.
            bool.TryParse(closedAttribute.Value, out region.IsClosed);
        }
        XAttribute imageAttribute = element.Attribute(StringResolver.Decode(344109836));
        if (imageAttribute != null)
        {
            region.ImageData = Convert.FromBase64String(imageAttribute.Value);
            if (element.Attribute(StringResolver.Decode(344109858)) != null)
            {
                string[] anchors = element.Attribute(StringResolver.Decode(344109858)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                region.Anchors = anchors.Select(text => Double2.Parse(text)).ToList();
            }
        }
        return region;
    }

    /// <summary>
    /// ClassifyEdges writes these two kinds; the setters let callers override or seed them, and a
    /// seeded edgeKind carries into the next classification.
    /// </summary>
    public FillKind GetFillKind()
    {
        return this.fillKind;
    }

    public void SetFillKind(FillKind kind)
    {
        this.fillKind = kind;
    }

    public EdgeKind GetEdgeKind()
    {
        return this.edgeKind;
    }

    public void SetEdgeKind(EdgeKind kind)
    {
        this.edgeKind = kind;
    }
}
