/*
 * Turns the elements of a scanned sheet into drawable batches. Thick region strokes and region
 * fills become triangles, thin strokes and other elements become line segments or small octagons,
 * image fills become one texture package per distinct image, and glyphs become positioned marker
 * entries. The constructor walks the elements from last to first. For each drawn element it picks
 * a layer number by testing the element's bounding boxes against a sliding window of per-color
 * boxes for the newest layers. Geometry builds up in a shared BuildState, whose flush steps hand
 * it to background tasks and gather the results into EntityBundle and LookupTable lists. When
 * 65535 or more layers are pushed, RemapIndices compacts the layer numbers by grouping layers that
 * have little coverage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// All work happens in the constructor, which fills the three public members; callers read them
/// once construction returns.
/// </summary>
internal sealed class ShapeMeshBuilder
{
    /// <summary>
    /// Gets one EntityBundle per FinishBatch call. Each bundle holds triangle batches, line
    /// batches, texture packages and the (layer, color) key list that the batches' vertex ids index
    /// into.
    /// </summary>
    public List<EntityBundle> ResultBatches;
    /// <summary>
    /// Gets one LookupTable per FinishLayer call, pairing glyph layouts with the RotatedPoint
    /// markers that their entries index by position.
    /// </summary>
    public List<LookupTable> LayerGroups;
    /// <summary>
    /// Bounds of the output, relative to origin. The batch schedulers receive it on every flush,
    /// and image and glyph bounds are added to it directly.
    /// </summary>
    public Bounds2D Extents;

    /// <summary>
    /// Every coordinate written to the output is relative to the returned origin. blendMode ends as
    /// Translucent if any element was marked translucent, otherwise Masked if any image package
    /// reported Masked, otherwise its default value.
    /// </summary>
    public ShapeMeshBuilder(FileScanResult scan, bool monochrome, FloatVector3 background, bool invertNearBackground, bool keepOriginalColors, ScanEngineBase engine, NameIndex names, bool drawGlyphOutlines, out Double2 origin, out ModelLoader.BlendMode blendMode, bool glyphsOnly)
    {
        ResultBatches = new List<EntityBundle>();
        LayerGroups = new List<LookupTable>();
        Extents = new Bounds2D();

        BuildState state = new BuildState();
        state.Owner = this;
        // These whole-sheet bounds set the coordinate resolution below and are passed to the
        // offset-point builder for non-region elements.
        Bounds2D bounds = DrawingLoader.ComputeBounds(scan.Items, false, true);
        // The origin is the center of the first element whose bounds move Min.X, not the center of
        // the whole sheet.
        origin = ComputeOrigin(scan.Items);
        blendMode = default(ModelLoader.BlendMode);
        state.PendingTasks = new List<Task>();
        // The triangle-index list and the line-vertex list are handed to the background batch
        // builders once they reach 20,000,000 entries. This size is checked before each region and
        // before each line pair.
        int flushLimit = 20000000;
        // Passed to both batch schedulers as the size limit for the batches they produce.
        state.MaxCapacity = 65535;
        state.LayerIndices = new List<int>();
        state.LineVertices = new List<Float2>();
        state.LineIndices = new List<uint>();
        state.Vertices = new List<Float2>();
        state.TriangleIndices = new List<int>();
        state.VertexIndices = new List<uint>();
        state.BatchOffsets = new List<int>();
        state.PendingSegmentLists = new List<List<PointBatch>>();
        state.PendingBatches = new List<List<GeometryBatch>>();
        state.Shapes = new List<GeometryBatch>();
        state.Segments = new List<PointBatch>();
        state.Textures = new Dictionary<string, UploadPackage>();
        state.VertexKeyIndices = new Dictionary<MarkerInfo, uint>();
        state.VertexKeys = new List<MarkerInfo>();
        // FlushTriangles and FlushLines replace the lists held in state, so the loop always
        // reaches the lists through state and never caches one across a flush.
        state.FlushTriangles = state.FlushTriangles2;
        state.FlushLines = state.FlushLines2;
        Action finishBatch = state.FinishBatch;
        state.MarkerIndices = new Dictionary<RotatedPoint, uint>();
        state.Markers = new List<RotatedPoint>();
        state.TextLayouts = new Dictionary<string, PathBuilder>();
        Action finishLayer = state.FinishLayer;
        // With a depth of 10 the window has 11 slots. Slot 0 holds the boxes of the newest layer
        // and slot k the layer pushed k steps earlier, so an element can sink at most 10 layers
        // below the newest.
        state.LayerDepth = 10;
        // Each slot has three color-keyed box maps and one image box. Primary gets region fills
        // and strokes, Secondary gets line and point elements, Tertiary gets glyphs, and
        // LayerBounds gets image fills.
        state.PrimaryBuckets = new List<Dictionary<uint, Bounds2D>>(state.LayerDepth + 1);
        state.SecondaryBuckets = new List<Dictionary<uint, Bounds2D>>(state.LayerDepth + 1);
        state.TertiaryBuckets = new List<Dictionary<uint, Bounds2D>>(state.LayerDepth + 1);
        state.LayerBounds = new List<Bounds2D>(state.LayerDepth + 1);
        for (int layerSlot = 0; layerSlot < state.LayerDepth + 1; layerSlot++)
        {
            state.PrimaryBuckets.Add(new Dictionary<uint, Bounds2D>());
            state.SecondaryBuckets.Add(new Dictionary<uint, Bounds2D>());
            state.TertiaryBuckets.Add(new Dictionary<uint, Bounds2D>());
            state.LayerBounds.Add(new Bounds2D());
        }
        // Filled in layer-number order. PushLayerIndex appends the coverage of the slot that drops
        // out of the window, and the pass after the element loop appends the slots still in the
        // window, oldest first.
        state.LayerCoverages = new List<double>();
        Action<int> pushLayer = state.PushLayerIndex;

        double resolution = 2.54e-05;
        // The resolution grows so that 16777215 steps span the larger side of the sheet. For a
        // larger side of 1000, the default 2.54e-05 covers only about 426, so the resolution
        // becomes 1000 / 16777215, about 5.96e-05.
        if (resolution * 16777215.0 < Math.Max(bounds.Size().X, bounds.Size().Y))
        {
            resolution = Math.Max(bounds.Size().X, bounds.Size().Y) / 16777215.0;
        }
        // minWidth is the diagonal of one resolution cell. Strokes no wider than this are sent to
        // the line path, and line pairs shorter than this become octagons.
        double minWidth = Math.Sqrt(2.0) * resolution;

        // The elements are walked backwards. kind collects the element's blend need, and depth
        // counts how many slots below the newest layer the element lands; both are reset for each
        // element.
        for (int index = scan.Items.Count - 1; index >= 0; index--)
        {
            SheetElement element = scan.Items[index];
            EdgeKind kind = default(EdgeKind);
            int depth = 0;
            // Skips elements with a negative Depth, and elements whose Depth indexes a file marked
            // hidden. This check runs only when the scan has a file list.
            if (scan.Files != null && (element.Depth < 0 || scan.Files[element.Depth].IsHidden))
            {
                continue;
            }
            MapRegion region = element as MapRegion;
            Glyph glyph = element as Glyph;
            // In glyphsOnly mode every non-glyph element is skipped before any geometry or layer
            // work.
            if (glyphsOnly && glyph == null)
            {
                continue;
            }

            // Takes the triangle path when the region has at least one triangle, or has edges with
            // a line width above minWidth; regions with thinner edges fall to the line path at the
            // bottom.
            if (region != null && (region.TriangleIndices.Count > 2 || region.EdgeIndices.Count > 0 && region.LineWidth > minWidth))
            {
                if (state.TriangleIndices.Count >= flushLimit)
                {
                    state.FlushTriangles();
                }
                // Builds one origin-relative box from the triangle vertices. For wide strokes each
                // edge point is widened by half the line width on both axes, and this box is used
                // for every layer test of the region.
                Bounds2D box = new Bounds2D();
                foreach (int triangleIndex in region.TriangleIndices)
                {
                    box.ExpandToInclude(region.Points[triangleIndex] - origin);
                }
                if (region.LineWidth > minWidth)
                {
                    Double2 halfExtent = new Double2(region.LineWidth / 2.0, region.LineWidth / 2.0);
                    foreach (int edgeIndex in region.EdgeIndices)
                    {
                        box.ExpandToInclude(region.Points[edgeIndex] - halfExtent - origin);
                        box.ExpandToInclude(region.Points[edgeIndex] + halfExtent - origin);
                    }
                }

                // Strokes
                if (region.EdgeIndices.Count > 1 && region.LineWidth > minWidth)
                {
                    // The key list is checked before each element, so one element's keys never
                    // straddle two bundles.
                    if (state.VertexKeys.Count >= 65535)
                    {
                        finishBatch();
                    }
                    // Strokes take their color from Order. With keepOriginalColors, a top byte
                    // below 230 marks the element as translucent; otherwise monochrome forces 0,
                    // and color mode runs ResolveColor, which also sets the top byte to 0xFF.
                    uint strokeColor = (uint)region.Order;
                    if (keepOriginalColors)
                    {
                        if ((int)((region.Order & 0xFF000000L) >> 24) < 230)
                        {
                            kind = EdgeKind.Translucent;
                        }
                    }
                    else
                    {
                        strokeColor = monochrome ? 0u : ResolveColor(region.Order, background, invertNearBackground);
                    }

                    // A new layer is pushed when the box overlaps, in slot 0, a fill or stroke box
                    // of another color (strict test with a 0.5% margin), any image box, or a line
                    // or glyph box of another color. The box then starts the fresh slot 0 alone.
                    if (Overlaps(state.PrimaryBuckets[0], box, strokeColor, true) || Overlaps(box, state.LayerBounds[0], true) || Overlaps(state.SecondaryBuckets[0], box, strokeColor, false) || Overlaps(state.TertiaryBuckets[0], box, strokeColor, false))
                    {
                        pushLayer(index);
                        state.PrimaryBuckets[0][strokeColor] = box;
                    }
                    else
                    {
                        // Otherwise the element sinks one slot at a time while the next older slot
                        // holds nothing that overlaps it in another color. It stops at depth 10,
                        // or when the slots that hold pushed layers run out.
                        while (depth < state.LayerDepth && state.LayerIndices.Count > depth
                            && !Overlaps(state.PrimaryBuckets[depth + 1], box, strokeColor, false)
                            && !Overlaps(box, state.LayerBounds[depth + 1], false)
                            && !Overlaps(state.SecondaryBuckets[depth + 1], box, strokeColor, false)
                            && !Overlaps(state.TertiaryBuckets[depth + 1], box, strokeColor, false))
                        {
                            depth++;
                        }
                        Bounds2D existing;
                        // A box of the same color already in the chosen slot is grown in place, so
                        // same-colored shapes in one layer share one bucket box.
                        if (state.PrimaryBuckets[depth].TryGetValue(strokeColor, out existing))
                        {
                            existing.ExpandToInclude(box);
                        }
                        else
                        {
                            state.PrimaryBuckets[depth][strokeColor] = box;
                        }
                    }

                    // Layer numbers count up from the oldest layer. With 5 pushes and depth 2, the
                    // stroke gets layer 3, the same number given earlier to elements placed while
                    // that slot was slot 0.
                    uint strokeLayer = (uint)(state.LayerIndices.Count - depth);
                    Double2 previousLeft = Double2.Zero();
                    Double2 previousRight = previousLeft;
                    bool previousDegenerate = false;
                    int firstVertex = state.Vertices.Count;
                    // Layer and color are fixed for the whole stroke, so the key index is looked
                    // up once and reused for every vertex.
                    uint vertexKey = GetMarkerIndex(strokeLayer, strokeColor, state.VertexKeyIndices, state.VertexKeys);
                    // EdgeIndices is read as (start, end) pairs; with an odd count the last index
                    // is never used.
                    for (int edge = 0; edge < region.EdgeIndices.Count - 1; edge += 2)
                    {
                        Double2 start = region.Points[region.EdgeIndices[edge]];
                        Double2 end = region.Points[region.EdgeIndices[edge + 1]];
                        Double2 direction = end - start;
                        // The offset is half the line width to one side of the segment. left and
                        // right are the start points of the segment's two side edges.
                        Double2 offset = Double2.Normalized(direction.Transposed) * region.LineWidth * 0.5;
                        offset.Y = -offset.Y;
                        // A zero-length segment normalizes to NaN. Such a segment is drawn as an
                        // octagon about as wide as the line, and the flag stops the next segment
                        // from joining to it.
                        if (double.IsNaN(offset.X) || double.IsNaN(offset.Y))
                        {
                            AddOctagon(start, region.LineWidth, state.Vertices, state.VertexIndices, state.TriangleIndices, origin, vertexKey);
                            previousDegenerate = true;
                            continue;
                        }

                        Double2 left = start + offset;
                        Double2 right = start - offset;
                        // A join is filled only when this segment starts where the previous one
                        // ended and the previous one produced a quad.
                        if (!previousDegenerate && IsJoinedAt(region, edge - 1))
                        {
                            // Closed polygon corners whose turn falls in the miter range get an
                            // extra miter vertex. Other corners are closed with a single triangle.
                            if (region.Kind == MapRegion.PlanKind.Polygon && NeedsMiterJoin(region.Points[region.EdgeIndices[edge - 2]] - start, end - start))
                            {
                                Double2 miter = ComputeMiterPoint(region.Points[region.EdgeIndices[edge - 2]] - start, end - start, region.LineWidth, start);
                                // Once the miter is added, Count-5 to Count-2 are the previous
                                // quad's start-left, start-right, end-left and end-right, and
                                // Count-1 is the miter. Count and Count+1 are the left and right
                                // vertices that this segment adds further down.
                                AddVertex(state.Vertices, state.VertexIndices, miter, origin, vertexKey);
                                // The sign of each cross product shows on which side of the corner
                                // the two quads leave a gap. Only that side is filled, and if
                                // neither test is negative nothing is added.
                                if (Double2.Cross(left - start, previousLeft - start) < 0.0)
                                {
                                    state.TriangleIndices.Add(state.Vertices.Count - 3);
                                    state.TriangleIndices.Add(state.Vertices.Count);
                                    state.TriangleIndices.Add(state.Vertices.Count - 1);
                                    state.TriangleIndices.Add(state.Vertices.Count - 2);
                                    state.TriangleIndices.Add(state.Vertices.Count);
                                    state.TriangleIndices.Add(state.Vertices.Count - 3);
                                }
                                else if (Double2.Cross(previousRight - start, right - start) < 0.0)
                                {
                                    state.TriangleIndices.Add(state.Vertices.Count + 1);
                                    state.TriangleIndices.Add(state.Vertices.Count - 2);
                                    state.TriangleIndices.Add(state.Vertices.Count - 1);
                                    state.TriangleIndices.Add(state.Vertices.Count - 3);
                                    state.TriangleIndices.Add(state.Vertices.Count - 2);
                                    state.TriangleIndices.Add(state.Vertices.Count + 1);
                                }
                            }
                            else if (Double2.Cross(left - start, previousLeft - start) < 0.0)
                            {
                                // Without a miter, Count-2 and Count-1 are the previous quad's
                                // end-left and end-right, and each case adds one triangle that
                                // bridges them to the new left or right vertex.
                                state.TriangleIndices.Add(state.Vertices.Count - 1);
                                state.TriangleIndices.Add(state.Vertices.Count);
                                state.TriangleIndices.Add(state.Vertices.Count - 2);
                            }
                            else if (Double2.Cross(previousRight - start, right - start) < 0.0)
                            {
                                state.TriangleIndices.Add(state.Vertices.Count - 2);
                                state.TriangleIndices.Add(state.Vertices.Count - 1);
                                state.TriangleIndices.Add(state.Vertices.Count + 1);
                            }
                        }
                        else if (region.IsSolid)
                        {
                            // Solid strokes get a start cap unless the region is a closed polygon
                            // whose last point equals its first.
                            if (region.Points[0] != region.Points[region.Points.Count - 1] || region.Kind != MapRegion.PlanKind.Polygon)
                            {
                                Double2 cap = offset.Transposed;
                                cap.Y = -cap.Y;
                                // The two cap vertices lie 0.6 half-widths beyond the segment's
                                // start on each side. The two triangles join them to the new left
                                // (Count) and right (Count+1) vertices added below.
                                AddVertex(state.Vertices, state.VertexIndices, start + (cap + offset) * 0.6, origin, vertexKey);
                                AddVertex(state.Vertices, state.VertexIndices, start + (cap - offset) * 0.6, origin, vertexKey);
                                state.TriangleIndices.Add(state.Vertices.Count - 2);
                                state.TriangleIndices.Add(state.Vertices.Count);
                                state.TriangleIndices.Add(state.Vertices.Count + 1);
                                state.TriangleIndices.Add(state.Vertices.Count - 1);
                                state.TriangleIndices.Add(state.Vertices.Count - 2);
                                state.TriangleIndices.Add(state.Vertices.Count + 1);
                            }
                        }

                        // The end points become the next segment's previous side points. They are
                        // also this quad's third and fourth vertices.
                        previousLeft = end + offset;
                        previousRight = end - offset;
                        AddVertex(state.Vertices, state.VertexIndices, left, origin, vertexKey);
                        AddVertex(state.Vertices, state.VertexIndices, right, origin, vertexKey);
                        AddVertex(state.Vertices, state.VertexIndices, previousLeft, origin, vertexKey);
                        AddVertex(state.Vertices, state.VertexIndices, previousRight, origin, vertexKey);
                        // Records where each segment's quad triangles begin in the index list.
                        state.BatchOffsets.Add(state.TriangleIndices.Count);
                        // Vertex order is start-left, start-right, end-left, end-right, and the
                        // quad is split into triangles (0,1,2) and (2,1,3).
                        state.TriangleIndices.Add(state.Vertices.Count - 4);
                        state.TriangleIndices.Add(state.Vertices.Count - 3);
                        state.TriangleIndices.Add(state.Vertices.Count - 2);
                        state.TriangleIndices.Add(state.Vertices.Count - 2);
                        state.TriangleIndices.Add(state.Vertices.Count - 3);
                        state.TriangleIndices.Add(state.Vertices.Count - 1);

                        // A segment not followed by a joined segment ends the stroke run.
                        if (!IsJoinedAt(region, edge + 1))
                        {
                            // When a closed polygon stroke comes back to Points[0], the last
                            // corner is mitered toward Points[1], giving the closing corner the
                            // same treatment as the inner ones.
                            if (region.Kind == MapRegion.PlanKind.Polygon && region.Points[0] == end && NeedsMiterJoin(start - end, region.Points[1] - end))
                            {
                                Double2 miter = ComputeMiterPoint(start - end, region.Points[1] - end, region.LineWidth, end);
                                Double2 first = region.Points[0];
                                direction = region.Points[1] - first;
                                Double2 firstOffset = Double2.Normalized(direction.Transposed) * region.LineWidth * 0.5;
                                firstOffset.Y = -firstOffset.Y;
                                Double2 firstLeft = first + firstOffset;
                                Double2 firstRight = first - firstOffset;
                                // After the miter, Count-3 and Count-2 are this quad's end-left
                                // and end-right. firstVertex and firstVertex+1 are the first
                                // vertices this stroke added, which are the first quad's left and
                                // right when that segment added no cap.
                                AddVertex(state.Vertices, state.VertexIndices, miter, origin, vertexKey);
                                if (Double2.Cross(firstLeft - first, previousLeft - first) < 0.0)
                                {
                                    state.TriangleIndices.Add(state.Vertices.Count - 3);
                                    state.TriangleIndices.Add(firstVertex);
                                    state.TriangleIndices.Add(state.Vertices.Count - 1);
                                    state.TriangleIndices.Add(firstVertex + 1);
                                    state.TriangleIndices.Add(firstVertex);
                                    state.TriangleIndices.Add(state.Vertices.Count - 3);
                                }
                                else if (Double2.Cross(previousRight - first, firstRight - first) < 0.0)
                                {
                                    state.TriangleIndices.Add(firstVertex + 1);
                                    state.TriangleIndices.Add(state.Vertices.Count - 2);
                                    state.TriangleIndices.Add(state.Vertices.Count - 1);
                                    state.TriangleIndices.Add(state.Vertices.Count - 3);
                                    state.TriangleIndices.Add(state.Vertices.Count - 2);
                                    state.TriangleIndices.Add(firstVertex + 1);
                                }
                            }
                            else if (region.IsSolid)
                            {
                                // The end cap mirrors the start cap. Count-4 and Count-3 are the
                                // quad's end-left and end-right, and Count-2 and Count-1 are the
                                // two cap vertices.
                                Double2 cap = offset.Transposed;
                                cap.Y = -cap.Y;
                                AddVertex(state.Vertices, state.VertexIndices, end - (cap - offset) * 0.6, origin, vertexKey);
                                AddVertex(state.Vertices, state.VertexIndices, end - (cap + offset) * 0.6, origin, vertexKey);
                                state.TriangleIndices.Add(state.Vertices.Count - 2);
                                state.TriangleIndices.Add(state.Vertices.Count - 4);
                                state.TriangleIndices.Add(state.Vertices.Count - 3);
                                state.TriangleIndices.Add(state.Vertices.Count - 1);
                                state.TriangleIndices.Add(state.Vertices.Count - 2);
                                state.TriangleIndices.Add(state.Vertices.Count - 3);
                            }
                        }
                        previousDegenerate = false;
                    }
                }

                // Plain fills
                if (region.ImageData == null && region.TriangleIndices.Count > 2)
                {
                    if (state.VertexKeys.Count >= 65535)
                    {
                        finishBatch();
                    }
                    // Fills take their color from Layer. In color mode without keepOriginalColors
                    // the RGB is kept and only the top byte is forced to 0xFF.
                    uint fillColor = (uint)region.Layer;
                    uint originalColor = fillColor;
                    if (keepOriginalColors)
                    {
                        if ((int)((fillColor & 0xFF000000u) >> 24) < 230)
                        {
                            kind = EdgeKind.Translucent;
                        }
                    }
                    else
                    {
                        if (monochrome)
                        {
                            // Luminance picks black or white. For example, 0x101010 gives 16 and
                            // becomes black, while 0x808080 gives 128 and becomes white.
                            fillColor = (uint)(Luminance(fillColor) < 20 ? 0 : 0xFFFFFF);
                        }
                        fillColor |= 0xFF000000u;
                    }

                    // Same layer test as for strokes. Note that the sinking loop below compares
                    // fills against every box in the older slot, whatever its color.
                    if (Overlaps(state.PrimaryBuckets[0], box, fillColor, true) || Overlaps(box, state.LayerBounds[0], true) || Overlaps(state.SecondaryBuckets[0], box, fillColor, false) || Overlaps(state.TertiaryBuckets[0], box, fillColor, false))
                    {
                        pushLayer(index);
                        state.PrimaryBuckets[0][fillColor] = box;
                    }
                    else
                    {
                        while (depth < state.LayerDepth && state.LayerIndices.Count > depth
                            && !Overlaps(state.PrimaryBuckets[depth + 1], box, false)
                            && !Overlaps(box, state.LayerBounds[depth + 1], false)
                            && !Overlaps(state.SecondaryBuckets[depth + 1], box, false)
                            && !Overlaps(state.TertiaryBuckets[depth + 1], box, false))
                        {
                            depth++;
                        }
                        Bounds2D existing;
                        if (state.PrimaryBuckets[depth].TryGetValue(fillColor, out existing))
                        {
                            existing.ExpandToInclude(box);
                        }
                        else
                        {
                            state.PrimaryBuckets[depth][fillColor] = box;
                        }
                    }

                    uint fillLayer = (uint)(state.LayerIndices.Count - depth);
                    // The region's triangle indices are local to its point list, so they are
                    // shifted by the number of vertices already in the shared list.
                    int baseVertex = state.Vertices.Count;
                    foreach (int triangleIndex in region.TriangleIndices)
                    {
                        state.TriangleIndices.Add(triangleIndex + baseVertex);
                    }
                    for (int pointIndex = 0; pointIndex < region.Points.Count; pointIndex++)
                    {
                        // Each fill vertex carries the key index for its (layer, color) pair,
                        // added to this bundle's key list on first use.
                        AddVertex(state.Vertices, state.VertexIndices, region.Points[pointIndex], fillLayer, fillColor, state.VertexKeyIndices, state.VertexKeys, origin);
                    }

                    // White fills in monochrome mode get an outline along their boundary
                    if (fillColor == uint.MaxValue && monochrome && region.EdgeIndices.Count == 0 && (originalColor & 0xFFFFFFu) != 0xFFFFFFu)
                    {
                        // Points at equal positions are mapped to the first index holding that
                        // position, so triangles that share a corner through duplicate points
                        // still share an edge.
                        List<int> canonical = new List<int>();
                        Dictionary<Double2, int> firstOccurrence = new Dictionary<Double2, int>();
                        for (int pointIndex = 0; pointIndex < region.Points.Count; pointIndex++)
                        {
                            int found;
                            if (!firstOccurrence.TryGetValue(region.Points[pointIndex], out found))
                            {
                                found = pointIndex;
                                firstOccurrence[region.Points[pointIndex]] = pointIndex;
                            }
                            canonical.Add(found);
                        }
                        HashSet<KeyValuePair<int, int>> boundary = new HashSet<KeyValuePair<int, int>>();
                        // corner / 3 * 3 + (corner + 1) % 3 is the next corner of the same
                        // triangle; corner 5 pairs with corner 3. An edge is removed when its
                        // reverse is already present, so inner edges shared in opposite winding
                        // cancel and the outer boundary is left.
                        for (int corner = 0; corner < region.TriangleIndices.Count; corner++)
                        {
                            KeyValuePair<int, int> edge = new KeyValuePair<int, int>(canonical[region.TriangleIndices[corner]], canonical[region.TriangleIndices[corner / 3 * 3 + (corner + 1) % 3]]);
                            KeyValuePair<int, int> reversed = new KeyValuePair<int, int>(edge.Value, edge.Key);
                            if (boundary.Contains(reversed))
                            {
                                boundary.Remove(reversed);
                            }
                            else
                            {
                                boundary.Add(edge);
                            }
                        }
                        if (state.VertexKeys.Count >= 65535)
                        {
                            finishBatch();
                        }
                        // Each boundary edge becomes one line vertex pair with the fill's layer
                        // and color.
                        foreach (KeyValuePair<int, int> edge in boundary)
                        {
                            if (state.LineVertices.Count >= flushLimit)
                            {
                                state.FlushLines();
                            }
                            Float2 point = new Float2((float)(region.Points[edge.Key].X - origin.X), (float)(region.Points[edge.Key].Y - origin.Y));
                            AddVertex(state.LineVertices, state.LineIndices, point, fillLayer, fillColor, state.VertexKeyIndices, state.VertexKeys);
                            point = new Float2((float)(region.Points[edge.Value].X - origin.X), (float)(region.Points[edge.Value].Y - origin.Y));
                            AddVertex(state.LineVertices, state.LineIndices, point, fillLayer, fillColor, state.VertexKeyIndices, state.VertexKeys);
                        }
                    }
                }

                // Image fills
                if (region.ImageData != null && region.TriangleIndices.Count > 2)
                {
                    if (state.VertexKeys.Count >= 65535)
                    {
                        finishBatch();
                    }
                    // Image fills are tested by box alone, without color keys, and keep their
                    // boxes in LayerBounds rather than the color maps.
                    if (Overlaps(state.PrimaryBuckets[0], box, true) || Overlaps(box, state.LayerBounds[0], true) || Overlaps(state.SecondaryBuckets[0], box, false) || Overlaps(state.TertiaryBuckets[0], box, false))
                    {
                        pushLayer(index);
                        state.LayerBounds[0] = box;
                    }
                    else
                    {
                        while (depth < state.LayerDepth && state.LayerIndices.Count > depth
                            && !Overlaps(state.PrimaryBuckets[depth + 1], box, false)
                            && !Overlaps(box, state.LayerBounds[depth + 1], false)
                            && !Overlaps(state.SecondaryBuckets[depth + 1], box, false)
                            && !Overlaps(state.TertiaryBuckets[depth + 1], box, false))
                        {
                            depth++;
                        }
                        state.LayerBounds[depth].ExpandToInclude(box);
                    }

                    uint imageLayer = (uint)(state.LayerIndices.Count - depth);
                    // Regions with identical image bytes share one package, keyed by the Base64
                    // MD5 of the data, and their geometry is appended to it.
                    string textureKey = HashUtility.ComputeMd5Base64(region.ImageData);
                    UploadPackage texture;
                    if (!state.Textures.TryGetValue(textureKey, out texture))
                    {
                        texture = new UploadPackage();
                        texture.data = region.ImageData;
                        texture.attachments = new FloatVector3[0];
                        texture.indexes = new int[0];
                        texture.shapes = new Float2[0];
                        texture.header = new Bounds2D();
                        // The package's blend kind is taken from the first region that creates it
                        // and is reported for every later region that reuses it.
                        texture.footer = region.GetEdgeKind();
                        state.Textures.Add(textureKey, texture);
                    }
                    kind = texture.footer;
                    // New vertices and indices go after the package's existing ones, so the
                    // region's indices are offset by the current vertex count.
                    int vertexBase = texture.attachments.Length;
                    int indexBase = texture.indexes.Length;
                    Resize(ref texture.attachments, vertexBase + region.Points.Count);
                    Resize(ref texture.shapes, vertexBase + region.Points.Count);
                    Resize(ref texture.indexes, indexBase + region.TriangleIndices.Count);
                    for (int triangleIndex = 0; triangleIndex < region.TriangleIndices.Count; triangleIndex++)
                    {
                        texture.indexes[triangleIndex + indexBase] = region.TriangleIndices[triangleIndex] + vertexBase;
                    }
                    double width = box.Max.X - box.Min.X;
                    double height = box.Max.Y - box.Min.Y;
                    for (int pointIndex = 0; pointIndex < region.Points.Count; pointIndex++)
                    {
                        // When anchors exist they give the texture coordinate of each point and
                        // must cover every point index. Otherwise coordinates are derived from the
                        // point's place in the region box, with V flipped so that the box's top
                        // maps to 0.
                        if (region.Anchors.Count > 0)
                        {
                            double u = region.Anchors[pointIndex].X;
                            double v = region.Anchors[pointIndex].Y;
                            texture.shapes[pointIndex + vertexBase] = new Float2((float)u, (float)v);
                            // The vertex Z carries the layer number as a float, which RemapIndices
                            // later rewrites.
                            texture.attachments[pointIndex + vertexBase] = new FloatVector3((float)(region.Points[pointIndex].X - origin.X), (float)(region.Points[pointIndex].Y - origin.Y), (float)imageLayer);
                        }
                        else
                        {
                            double x = region.Points[pointIndex].X;
                            double y = region.Points[pointIndex].Y;
                            texture.shapes[pointIndex + vertexBase] = new Float2((float)(x - box.Min.X - origin.X) / (float)width, (float)(1.0 - (y - box.Min.Y - origin.Y) / height));
                            texture.attachments[pointIndex + vertexBase] = new FloatVector3((float)(x - origin.X), (float)(y - origin.Y), (float)imageLayer);
                        }
                        // header is the package's running bounds, and it is merged into Extents
                        // for each image region.
                        texture.header.ExpandToInclude((double)texture.attachments[pointIndex + vertexBase].X, (double)texture.attachments[pointIndex + vertexBase].Y);
                    }
                    Extents.ExpandToInclude(texture.header.Min.X, texture.header.Min.Y);
                    Extents.ExpandToInclude(texture.header.Max.X, texture.header.Max.Y);
                }
            }
            else if (glyph != null)
            {
                // Glyphs smaller than 0.0003, or smaller than two resolution steps, are dropped
                // and add no layer.
                if (glyph.Size < 0.0003 || glyph.Size < 2.0 * resolution)
                {
                    continue;
                }
                // Once 65535 markers collect, the current glyph layouts are sealed into a
                // LookupTable before more are added.
                if (state.Markers.Count >= 65535)
                {
                    finishLayer();
                }
                uint textColor = (uint)glyph.Order;
                if (keepOriginalColors)
                {
                    if ((int)((glyph.Order & 0xFF000000L) >> 24) < 230)
                    {
                        kind = EdgeKind.Translucent;
                    }
                }
                else
                {
                    // In monochrome mode, and for an Order of zero, the text is opaque black;
                    // otherwise the color goes through ResolveColor.
                    textColor = !monochrome && glyph.Order != 0 ? ResolveColor(glyph.Order, background, invertNearBackground) : 0xFF000000u;
                }

                GlyphBatcher.LoadGlyphs(state.TextLayouts, glyph, names);
                Bounds2D glyphBounds;
                // The glyph positions come back grouped by layout key. The returned bounds are
                // made origin-relative before they join Extents and the layer tests.
                Dictionary<string, List<Vector3D>> positions = GlyphBatcher.BuildGlyphPositions(glyph, engine.ResultCache, names, out glyphBounds);
                glyphBounds.Min -= origin;
                glyphBounds.Max -= origin;
                Extents.ExpandToInclude(glyphBounds);

                // A glyph only forces a new layer when it overlaps glyph text of another color in
                // slot 0.
                if (Overlaps(state.TertiaryBuckets[0], glyphBounds, textColor, false))
                {
                    pushLayer(index);
                    state.TertiaryBuckets[0][textColor] = glyphBounds;
                }
                else
                {
                    // Unlike the shape loops, a glyph sinks only while its current slot holds no
                    // overlapping fill, image or line box and the next older slot is fully clear
                    // of it.
                    while (!Overlaps(state.PrimaryBuckets[depth], glyphBounds, false)
                        && !Overlaps(glyphBounds, state.LayerBounds[depth], false)
                        && !Overlaps(state.SecondaryBuckets[depth], glyphBounds, false)
                        && depth < state.LayerDepth && state.LayerIndices.Count > depth
                        && !Overlaps(state.PrimaryBuckets[depth + 1], glyphBounds, false)
                        && !Overlaps(glyphBounds, state.LayerBounds[depth + 1], false)
                        && !Overlaps(state.SecondaryBuckets[depth + 1], glyphBounds, false)
                        && !Overlaps(state.TertiaryBuckets[depth + 1], glyphBounds, false))
                    {
                        depth++;
                    }
                    Bounds2D existing;
                    if (state.TertiaryBuckets[depth].TryGetValue(textColor, out existing))
                    {
                        existing.ExpandToInclude(glyphBounds);
                    }
                    else
                    {
                        state.TertiaryBuckets[depth][textColor] = glyphBounds;
                    }
                }

                uint textLayer = (uint)(state.LayerIndices.Count - depth);
                if (drawGlyphOutlines)
                {
                    // The optional outlines go into the line batches. Their layer is clamped to
                    // 65535 once that many layers exist, and their color is 0xFF0000.
                    List<Double2> outline = GlyphBatcher.BuildGlyphQuads(state.TextLayouts, positions, glyph);
                    for (int outlineIndex = 0; outlineIndex < outline.Count; outlineIndex++)
                    {
                        Double2 relative = outline[outlineIndex] - origin;
                        AddVertex(state.LineVertices, state.LineIndices, relative.ToFloatPoint(), state.LayerIndices.Count >= 65535 ? 65535u : textLayer, 0xFF0000u, state.VertexKeyIndices, state.VertexKeys);
                    }
                }
                // One marker carries layer, color, a size scaled by 1.15 and the rotation. It is
                // deduplicated into the marker list, and each positioned entry refers to it.
                RotatedPoint marker = new RotatedPoint(textLayer, textColor, glyph.Size * 1.15f, glyph.Rotation, false);
                foreach (KeyValuePair<string, List<Vector3D>> layout in positions)
                {
                    foreach (Vector3D position in layout.Value)
                    {
                        if (glyph.Size > 0f)
                        {
                            // Entry positions are the glyph position plus each layout offset, made
                            // relative to origin.
                            state.TextLayouts[layout.Key].AddEntry(new Float2((float)(glyph.Position.X + position.X - origin.X), (float)(glyph.Position.Y + position.Y - origin.Y)), marker, state.MarkerIndices, state.Markers);
                        }
                    }
                }
            }
            else
            {
                // Elements that are neither drawable regions nor glyphs, and region strokes no
                // wider than minWidth, are turned into color-tagged point pairs.
                List<Float2> points = new List<Float2>();
                List<int> colors = new List<int>();
                if (region == null || region.EdgeIndices.Count > 0 && region.LineWidth <= minWidth)
                {
                    OffsetExtensions.AppendOffsetPoints(element, ref points, ref colors, bounds, origin);
                }
                List<uint> pointColors = new List<uint>();
                foreach (int color in colors)
                {
                    // Each point's color is resolved on its own; monochrome mode forces every
                    // point to 0.
                    pointColors.Add(monochrome ? 0u : ResolveColor(color, background, invertNearBackground));
                }

                // The points are grouped into one padded box per color, and the layer tests run
                // for each pair of boxes in the two maps.
                Dictionary<uint, Bounds2D> buckets = BuildVertexBuckets(points, pointColors);
                // A new layer is pushed only when a box of another color overlaps the glyph or
                // line boxes of slot 0.
                if (Overlaps(state.TertiaryBuckets[0], buckets, false) || Overlaps(state.SecondaryBuckets[0], buckets, false))
                {
                    pushLayer(index);
                    state.SecondaryBuckets[0] = buckets;
                }
                else
                {
                    while (!Overlaps(state.PrimaryBuckets[depth], buckets, false)
                        && !Overlaps(buckets, state.LayerBounds[depth], false)
                        && depth < state.LayerDepth && state.LayerIndices.Count > depth
                        && !Overlaps(state.PrimaryBuckets[depth + 1], buckets, false)
                        && !Overlaps(buckets, state.LayerBounds[depth + 1], false)
                        && !Overlaps(state.SecondaryBuckets[depth + 1], buckets, false)
                        && !Overlaps(state.TertiaryBuckets[depth + 1], buckets, false))
                    {
                        depth++;
                    }
                    // Each color box is merged into the chosen slot's line map on its own.
                    foreach (KeyValuePair<uint, Bounds2D> bucket in buckets)
                    {
                        Bounds2D existing;
                        if (state.SecondaryBuckets[depth].TryGetValue(bucket.Key, out existing))
                        {
                            existing.ExpandToInclude(bucket.Value);
                        }
                        else
                        {
                            state.SecondaryBuckets[depth][bucket.Key] = bucket.Value;
                        }
                    }
                }

                uint lineLayer = (uint)(state.LayerIndices.Count - depth);
                // Each pair takes the color of its first point.
                uint currentColor = pointColors.Count > 0 ? pointColors[0] : 0u;
                // Points are read as (start, end) pairs; with an odd count the last point is not
                // drawn.
                for (int pointIndex = 0; pointIndex < points.Count - 1; pointIndex += 2)
                {
                    if (state.LineVertices.Count >= flushLimit)
                    {
                        state.FlushLines();
                    }
                    uint color = pointColors[pointIndex];
                    // The batch is flushed only between vertex pairs, so a pair always stays in
                    // one batch.
                    if (state.VertexKeys.Count >= 65535)
                    {
                        finishBatch();
                    }
                    currentColor = color;
                    Float2 start = points[pointIndex];
                    // A pair shorter than minWidth would not show as a line, so it becomes an
                    // eight-vertex fan of triangles with a diameter of about minWidth.
                    if ((points[pointIndex + 1] - start).Length() < minWidth)
                    {
                        // Too short to draw as a line: draw a small octagon instead
                        float diagonal = 0.4142135f;
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(1f, diagonal) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(diagonal, 1f) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(-diagonal, 1f) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(-1f, diagonal) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(-1f, -diagonal) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(-diagonal, -1f) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(diagonal, -1f) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.Vertices, state.VertexIndices, start + new Float2(1f, -diagonal) * (float)minWidth * 0.5f, lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        // The fan adds six triangles (0,k,k+1) for k from 1 to 6, covering the
                        // octagon from its first vertex.
                        for (int fan = 1; fan < 7; fan++)
                        {
                            state.TriangleIndices.Add(state.Vertices.Count - 8);
                            for (int corner = fan; corner < fan + 2; corner++)
                            {
                                state.TriangleIndices.Add(state.Vertices.Count - 8 + corner);
                            }
                        }
                    }
                    else
                    {
                        // Longer pairs go to the line buffers as two vertices that share the
                        // pair's layer and color.
                        AddVertex(state.LineVertices, state.LineIndices, points[pointIndex], lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                        AddVertex(state.LineVertices, state.LineIndices, points[pointIndex + 1], lineLayer, currentColor, state.VertexKeyIndices, state.VertexKeys);
                    }
                }
            }

            // Translucent always wins. Masked is kept only while nothing translucent has been
            // seen.
            if (kind == EdgeKind.Translucent)
            {
                blendMode = ModelLoader.BlendMode.Translucent;
            }
            else if (blendMode != ModelLoader.BlendMode.Translucent && kind == EdgeKind.Masked)
            {
                blendMode = ModelLoader.BlendMode.Masked;
            }
        }

        // The slots still in the window are measured from oldest to newest, which continues the
        // layer-number order that PushLayerIndex began.
        for (int layerSlot = state.LayerDepth; layerSlot >= 0; layerSlot--)
        {
            double coverage = MeasureCoverage(new List<Dictionary<uint, Bounds2D>>() { state.PrimaryBuckets[layerSlot], state.SecondaryBuckets[layerSlot], state.TertiaryBuckets[layerSlot] }, state.LayerBounds[layerSlot]);
            state.LayerCoverages.Add(coverage);
        }
        // Any geometry, line or texture left after the loop is sealed into a final bundle.
        if (state.VertexKeys.Count + state.Textures.Count > 0)
        {
            finishBatch();
        }
        if (state.Markers.Count > 0)
        {
            finishLayer();
        }
        // With 65535 or more layers, the layer numbers are compacted into fewer than 65535 groups
        // through the coverage list.
        if (state.LayerIndices.Count >= 65535)
        {
            // Reports the layer count through the loader callback before regrouping.
            ModelLoader.noopCallback.Invoke(string.Concat(StringResolver.Decode(344108177), state.LayerIndices.Count.ToString(), StringResolver.Decode(344090239)));
            double threshold = 1e-05;
            int groupCount;
            // The search halves the threshold while fewer than 65535 groups result, then doubles
            // it once to get back to the last value that stayed below. If the start value already
            // gives too many groups, it doubles until the count drops below 65535.
            GroupByThreshold(state.LayerCoverages, threshold, out groupCount);
            if (groupCount < 65535)
            {
                while (groupCount < 65535)
                {
                    threshold *= 0.5;
                    GroupByThreshold(state.LayerCoverages, threshold, out groupCount);
                }
                threshold *= 2.0;
            }
            else
            {
                while (groupCount >= 65535)
                {
                    threshold *= 2.0;
                    GroupByThreshold(state.LayerCoverages, threshold, out groupCount);
                }
            }
            // The final grouping maps each old layer number to a group number, and the group
            // number is used as the new layer.
            uint[] groups = GroupByThreshold(state.LayerCoverages, threshold, out groupCount);
            RemapIndices(groups);
        }
    }

    /// <summary>
    /// Rewrites every stored layer number through layerMap. It then rebuilds the deduplicated
    /// marker and key lists, since entries that differed only by layer may now be equal, and remaps
    /// every index into those lists.
    /// </summary>
    protected void RemapIndices(uint[] layerMap)
    {
        foreach (LookupTable group in LayerGroups)
        {
            uint[] markerMap = new uint[group.Pending.Count];
            List<RotatedPoint> uniqueMarkers = new List<RotatedPoint>();
            Dictionary<RotatedPoint, uint> markerLookup = new Dictionary<RotatedPoint, uint>();
            for (int markerIndex = 0; markerIndex < group.Pending.Count; markerIndex++)
            {
                RotatedPoint marker = group.Pending[markerIndex];
                // Code holds a marker's layer number here, so it is replaced first, and the marker
                // is then deduplicated under its new value.
                marker.Code = layerMap[(int)marker.Code];
                uint newIndex;
                if (!markerLookup.TryGetValue(marker, out newIndex))
                {
                    newIndex = (uint)markerLookup.Count;
                    markerLookup.Add(marker, newIndex);
                    uniqueMarkers.Add(marker);
                }
                markerMap[markerIndex] = newIndex;
            }
            group.Pending = uniqueMarkers;
            // Layout entries keep their marker index in Version, so they are pointed at the
            // deduplicated positions.
            foreach (PathBuilder path in group.Lookup.Values)
            {
                foreach (OwnerVersion entry in path.Entries)
                {
                    entry.Version = markerMap[(int)entry.Version];
                }
            }
        }

        foreach (EntityBundle bundle in ResultBatches)
        {
            foreach (UploadPackage texture in bundle.links)
            {
                for (int vertexIndex = 0; vertexIndex < texture.attachments.Length; vertexIndex++)
                {
                    // Image vertex Z holds the layer as a float; it is read back as an integer
                    // index and replaced with the group number.
                    texture.attachments[vertexIndex].Z = (float)layerMap[(int)(uint)texture.attachments[vertexIndex].Z];
                }
            }
            uint[] keyMap = new uint[bundle.markers.Count];
            List<MarkerInfo> uniqueKeys = new List<MarkerInfo>();
            Dictionary<MarkerInfo, uint> keyLookup = new Dictionary<MarkerInfo, uint>();
            for (int keyIndex = 0; keyIndex < bundle.markers.Count; keyIndex++)
            {
                MarkerInfo original = bundle.markers[keyIndex];
                MarkerInfo key = original;
                // Keys are compared after their layer is replaced, so two keys with the same color
                // whose layers fall into one group become one entry.
                key.LayerIndex = layerMap[(int)original.LayerIndex];
                uint newIndex;
                if (!keyLookup.TryGetValue(key, out newIndex))
                {
                    newIndex = (uint)keyLookup.Count;
                    keyLookup.Add(key, newIndex);
                    uniqueKeys.Add(key);
                }
                keyMap[keyIndex] = newIndex;
            }
            bundle.markers = uniqueKeys;
            // Triangle batch ids and line batch indices both point into the bundle's key list, so
            // both are translated through keyMap.
            foreach (GeometryBatch batch in bundle.entries)
            {
                for (int idIndex = 0; idIndex < batch.Ids.Length; idIndex++)
                {
                    batch.Ids[idIndex] = keyMap[(int)batch.Ids[idIndex]];
                }
            }
            foreach (PointBatch section in bundle.sections)
            {
                for (int idIndex = 0; idIndex < section.Indices.Length; idIndex++)
                {
                    section.Indices[idIndex] = keyMap[(int)section.Indices[idIndex]];
                }
            }
        }
    }

    /// <summary>
    /// Consecutive layers whose coverage is below the threshold share one group, and every other
    /// layer opens a new group. For coverages [5, 0.1, 0.2, 3, 0.05] and a threshold of 1, the
    /// groups are [0, 1, 1, 2, 3] and the count is 4.
    /// </summary>
    protected uint[] GroupByThreshold(List<double> coverages, double threshold, out int groupCount)
    {
        int count = coverages.Count;
        uint[] groups = new uint[count];
        bool previousBelow = false;
        int group = -1;
        for (int i = 0; i < count; i++)
        {
            bool below = coverages[i] < threshold;
            if (!(below && previousBelow))
            {
                group++;
            }
            groups[i] = (uint)group;
            previousBelow = below;
        }
        groupCount = group + 1;
        return groups;
    }

    /// <summary>
    /// Returns the area of the single box that covers the slot's image box and every color box in
    /// the given maps. It is not the sum of their areas.
    /// </summary>
    protected double MeasureCoverage(List<Dictionary<uint, Bounds2D>> buckets, Bounds2D layerBounds)
    {
        Bounds2D total = new Bounds2D();
        total.ExpandToInclude(layerBounds);
        foreach (Dictionary<uint, Bounds2D> bucket in buckets)
        {
            foreach (Bounds2D box in bucket.Values)
            {
                total.ExpandToInclude(box);
            }
        }
        return total.Size().X * total.Size().Y;
    }

    /// <summary>
    /// Builds one box per color from the points. The padding keeps a run of points with the same X
    /// or the same Y from giving a box with no extent on that axis.
    /// </summary>
    protected Dictionary<uint, Bounds2D> BuildVertexBuckets(List<Float2> points, List<uint> colors)
    {
        Dictionary<uint, Bounds2D> buckets = new Dictionary<uint, Bounds2D>();
        for (int i = 0; i < points.Count; i++)
        {
            uint color = colors[i];
            Bounds2D box;
            if (!buckets.TryGetValue(color, out box))
            {
                box = new Bounds2D();
                buckets[color] = box;
            }
            box.ExpandToInclude(points[i].ToDouble2());
        }
        foreach (Bounds2D box in buckets.Values)
        {
            // For example, points (0,0) and (5,0) give a box with zero height, which is widened to
            // span Y from -0.0001 to 0.0001.
            double padding = 0.0001;
            if (box.Size().X == 0.0)
            {
                box.ExpandToInclude(box.Min.X - padding, box.Min.Y);
                box.ExpandToInclude(box.Max.X + padding, box.Min.Y);
            }
            if (box.Size().Y == 0.0)
            {
                box.ExpandToInclude(box.Min.X, box.Min.Y - padding);
                box.ExpandToInclude(box.Min.X, box.Max.Y + padding);
            }
        }
        return buckets;
    }

    /// <summary>
    /// Reports an overlap only between boxes of different colors. Boxes of the same color never
    /// block each other.
    /// </summary>
    protected bool Overlaps(Dictionary<uint, Bounds2D> first, Dictionary<uint, Bounds2D> second, bool strict)
    {
        foreach (KeyValuePair<uint, Bounds2D> a in first)
        {
            foreach (KeyValuePair<uint, Bounds2D> b in second)
            {
                if (a.Key != b.Key && Overlaps(a.Value, b.Value, strict))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Compares one box against every bucket except the one with the box's own color.
    /// </summary>
    protected bool Overlaps(Dictionary<uint, Bounds2D> buckets, Bounds2D box, uint ignoredKey, bool strict)
    {
        foreach (KeyValuePair<uint, Bounds2D> bucket in buckets)
        {
            if (bucket.Key == ignoredKey)
            {
                continue;
            }
            if (Overlaps(bucket.Value, box, strict))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares one box against every bucket, whatever its color.
    /// </summary>
    protected bool Overlaps(Dictionary<uint, Bounds2D> buckets, Bounds2D box, bool strict)
    {
        foreach (KeyValuePair<uint, Bounds2D> bucket in buckets)
        {
            if (Overlaps(bucket.Value, box, strict))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The strict test shrinks each axis by 0.5% of the smaller box's size, so boxes that only
    /// touch or barely overlap do not count. For a spanning x 0..10 and b spanning x 9.96..20, the
    /// margin is 0.05 and 10 is not greater than 10.01, so the result is false.
    /// </summary>
    protected bool Overlaps(Bounds2D a, Bounds2D b, bool strict)
    {
        if (strict)
        {
            double marginX = 0.005 * Math.Min(a.Size().X, b.Size().X);
            double marginY = 0.005 * Math.Min(a.Size().Y, b.Size().Y);
            if (a.Min.X < b.Max.X - marginX)
            {
                if (a.Max.X > b.Min.X + marginX && a.Min.Y < b.Max.Y - marginY)
                {
                    return a.Max.Y > b.Min.Y + marginY;
                }
            }
            return false;
        }
        return a.Intersects(b);
    }

    /// <summary>
    /// When invertNearBackground is set, a color whose RGB lies within 0.01 of the background,
    /// measured as a distance between 0..1 channel vectors, is inverted per channel. For a white
    /// background, 0xFFFFFF becomes 0x000000.
    /// </summary>
    private uint ResolveColor(int color, FloatVector3 background, bool invertNearBackground)
    {
        if (invertNearBackground)
        {
            int red = (color & 0xFF0000) >> 16;
            int green = (color & 0xFF00) >> 8;
            int blue = color & 0xFF;
            FloatVector3 rgb = new FloatVector3(red / 255f, green / 255f, blue / 255f);
            if ((background - rgb).Length() < 0.01)
            {
                color = (255 - red << 16) + (255 - green << 8) + (255 - blue);
            }
        }
        // -16777216 is 0xFF000000, so the result always has its top byte set to 0xFF.
        return (uint)(color | -16777216);
    }

    /// <summary>
    /// A weighted sum of the channels (0.3, 0.6, 0.1), truncated to an int in the 0..255 range.
    /// </summary>
    private int Luminance(uint color)
    {
        double weighted = (color >> 16 & 255u) * 0.3;
        weighted += (color >> 8 & 255u) * 0.6;
        return (int)(weighted + (color & 255u) * 0.1);
    }

    /// <summary>
    /// The factor is 1/|sin(a/2)|, where a is the angle between the two arms that leave the corner.
    /// It is about 1 for a straight line and 1.414 for a right angle, and it grows as the turn gets
    /// sharper. A miter is used only for factors from 1.08 up to 2.3, that is, for arms between
    /// about 52 and 136 degrees apart.
    /// </summary>
    private bool NeedsMiterJoin(Double2 incoming, Double2 outgoing)
    {
        double angle = Math.Atan2(incoming.Y, incoming.X) - Math.Atan2(outgoing.Y, outgoing.X);
        double factor = 1.0 / Math.Abs(Math.Sin(angle / 2.0));
        if (factor < 1.08)
        {
            return false;
        }
        Double2 bisector = Double2.Normalized(Double2.Normalized(-incoming) + Double2.Normalized(-outgoing));
        if (factor < 2.3)
        {
            if (!double.IsNaN(bisector.X) && !double.IsNaN(bisector.Y))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The miter point lies on the bisector of the reversed arms, which points away from both arms.
    /// Its distance from the corner is half of width/|sin(a/2)|, so a right angle with width 2 puts
    /// it about 1.414 from the corner.
    /// </summary>
    private Double2 ComputeMiterPoint(Double2 incoming, Double2 outgoing, double width, Double2 corner)
    {
        double angle = Math.Atan2(incoming.Y, incoming.X) - Math.Atan2(outgoing.Y, outgoing.X);
        double length = Math.Abs(1.0 / Math.Sin(angle / 2.0)) * width;
        Double2 bisector = Double2.Normalized(Double2.Normalized(-incoming) + Double2.Normalized(-outgoing));
        return corner + bisector * length * 0.5;
    }

    /// <summary>
    /// Two consecutive edge indices join when they are the same index or their points lie within
    /// 1e-4 of each other. A negative index, or one with no next entry, never joins.
    /// </summary>
    private bool IsJoinedAt(MapRegion region, int edgeIndex)
    {
        if (edgeIndex >= 0 && edgeIndex + 1 < region.EdgeIndices.Count)
        {
            if (region.EdgeIndices[edgeIndex] != region.EdgeIndices[edgeIndex + 1])
            {
                return region.Points[region.EdgeIndices[edgeIndex]].DistanceSquaredTo(region.Points[region.EdgeIndices[edgeIndex + 1]]) < 1e-08;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keys are deduplicated per bundle. The returned index is the key's position in the list, and
    /// a new key is appended at the end.
    /// </summary>
    private uint GetMarkerIndex(uint layer, uint color, Dictionary<MarkerInfo, uint> lookup, List<MarkerInfo> markers)
    {
        MarkerInfo key = new MarkerInfo(layer, color, false);
        uint index;
        if (!lookup.TryGetValue(key, out index))
        {
            index = (uint)lookup.Count;
            lookup.Add(key, index);
            markers.Add(key);
        }
        return index;
    }

    /// <summary>
    /// Takes a key index already resolved by the caller. The other two overloads look the key up
    /// for each vertex.
    /// </summary>
    private void AddVertex(List<Float2> vertices, List<uint> keys, Double2 point, Double2 origin, uint key)
    {
        vertices.Add(new Float2((float)(point.X - origin.X), (float)(point.Y - origin.Y)));
        keys.Add(key);
    }

    private void AddVertex(List<Float2> vertices, List<uint> keys, Float2 point, uint layer, uint color, Dictionary<MarkerInfo, uint> lookup, List<MarkerInfo> markers)
    {
        vertices.Add(point);
        keys.Add(GetMarkerIndex(layer, color, lookup, markers));
    }

    private void AddVertex(List<Float2> vertices, List<uint> keys, Double2 point, uint layer, uint color, Dictionary<MarkerInfo, uint> lookup, List<MarkerInfo> markers, Double2 origin)
    {
        vertices.Add(new Float2((float)(point.X - origin.X), (float)(point.Y - origin.Y)));
        keys.Add(GetMarkerIndex(layer, color, lookup, markers));
    }

    /// <summary>
    /// The offsets (±1, ±0.4142135) and (±0.4142135, ±1), with 0.4142135 being about √2 − 1, give a
    /// regular octagon whose opposite sides lie a width apart. It is filled as a fan of six
    /// triangles from the first vertex.
    /// </summary>
    private void AddOctagon(Double2 center, double width, List<Float2> vertices, List<uint> keys, List<int> triangles, Double2 origin, uint key)
    {
        double diagonal = 0.4142135;
        AddVertex(vertices, keys, center + new Double2(1.0, diagonal) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(diagonal, 1.0) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(-diagonal, 1.0) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(-1.0, diagonal) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(-1.0, -diagonal) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(-diagonal, -1.0) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(diagonal, -1.0) * width * 0.5, origin, key);
        AddVertex(vertices, keys, center + new Double2(1.0, -diagonal) * width * 0.5, origin, key);
        for (int fan = 1; fan < 7; fan++)
        {
            triangles.Add(vertices.Count - 8);
            for (int corner = fan; corner < fan + 2; corner++)
            {
                triangles.Add(vertices.Count - 8 + corner);
            }
        }
    }

    /// <summary>
    /// Grows the array to the new length, keeping the old items at the front and default values
    /// after them.
    /// </summary>
    private static void Resize<T>(ref T[] array, int length)
    {
        T[] previous = array;
        array = new T[length];
        previous.CopyTo(array, 0);
    }

    /// <summary>
    /// Stops at the first element that changes Min.X from the empty-bounds value. Any later
    /// elements are ignored.
    /// </summary>
    private Double2 ComputeOrigin(List<SheetElement> elements)
    {
        Bounds2D bounds = new Bounds2D();
        double initialMinX = bounds.Min.X;
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].ContributeBounds(bounds);
            if (bounds.Min.X != initialMinX)
            {
                break;
            }
        }
        return bounds.Center();
    }

    /// <summary>
    /// Holds the buffers, window slots and counters shared between the constructor's loop and the
    /// flush and finish delegates. Those delegates swap the lists in place, so only the current
    /// references are valid.
    /// </summary>
    private sealed class BuildState
    {
        public ShapeMeshBuilder Owner;
        public List<int> TriangleIndices;
        public List<List<GeometryBatch>> PendingBatches;
        public List<Float2> Vertices;
        public List<uint> VertexIndices;
        public List<int> BatchOffsets;
        /// <summary>
        /// Passed to both batch schedulers as the batch size limit.
        /// </summary>
        public int MaxCapacity;
        public List<Task> PendingTasks;
        public List<List<PointBatch>> PendingSegmentLists;
        public List<Float2> LineVertices;
        public List<uint> LineIndices;
        public Action FlushTriangles;
        public Action FlushLines;
        public List<PointBatch> Segments;
        public List<GeometryBatch> Shapes;
        public Dictionary<string, UploadPackage> Textures;
        /// <summary>
        /// This bundle's list of (layer, color) keys. VertexKeyIndices maps each key back to its
        /// position, and vertex ids in this bundle are positions in this list.
        /// </summary>
        public List<MarkerInfo> VertexKeys;
        public Dictionary<MarkerInfo, uint> VertexKeyIndices;
        public Dictionary<string, PathBuilder> TextLayouts;
        public List<RotatedPoint> Markers;
        public Dictionary<RotatedPoint, uint> MarkerIndices;
        /// <summary>
        /// Holds the element index behind each pushed layer. Its count is the newest layer's
        /// number.
        /// </summary>
        public List<int> LayerIndices;
        public int LayerDepth;
        public List<Dictionary<uint, Bounds2D>> PrimaryBuckets;
        public List<Dictionary<uint, Bounds2D>> SecondaryBuckets;
        public List<Dictionary<uint, Bounds2D>> TertiaryBuckets;
        public List<Bounds2D> LayerBounds;
        /// <summary>
        /// One coverage value per layer, in layer order, as the input to GroupByThreshold.
        /// </summary>
        public List<double> LayerCoverages;

        /// <summary>
        /// Hands the triangle buffers to a scheduled batch build and starts new lists, so the lists
        /// already handed over get no further appends.
        /// </summary>
        internal void FlushTriangles2()
        {
            if (TriangleIndices.Count > 0)
            {
                GeometryBatch.ScheduleBatch(PendingBatches, Vertices, VertexIndices, TriangleIndices, BatchOffsets, MaxCapacity, Owner.Extents, PendingTasks);
                Vertices = new List<Float2>();
                VertexIndices = new List<uint>();
                TriangleIndices = new List<int>();
                BatchOffsets = new List<int>();
            }
        }

        /// <summary>
        /// Hands the line buffers to the scheduler even when they are empty; FinishBatch checks for
        /// that itself.
        /// </summary>
        internal void FlushLines2()
        {
            PointBatch.ScheduleBatches(PendingSegmentLists, LineVertices, LineIndices, MaxCapacity, Owner.Extents, PendingTasks);
            LineVertices = new List<Float2>();
            LineIndices = new List<uint>();
        }

        /// <summary>
        /// Seals the current bundle. It flushes what is left, waits for every scheduled task,
        /// gathers their batches, and resets the per-bundle state.
        /// </summary>
        internal void FinishBatch()
        {
            if (TriangleIndices.Count > 0)
            {
                FlushTriangles();
            }
            if (LineVertices.Count > 0)
            {
                FlushLines();
            }
            // The pending batch lists are filled by the scheduled tasks, so they are read only
            // after every task has completed.
            Task.WaitAll(PendingTasks.ToArray());
            PendingTasks.Clear();
            foreach (List<PointBatch> segmentList in PendingSegmentLists)
            {
                foreach (PointBatch segment in segmentList)
                {
                    Segments.Add(segment);
                }
            }
            PendingSegmentLists.Clear();
            foreach (List<GeometryBatch> batchList in PendingBatches)
            {
                foreach (GeometryBatch batch in batchList)
                {
                    Shapes.Add(batch);
                }
            }
            PendingBatches.Clear();
            // The bundle keeps the current Shapes, Segments and VertexKeys lists, so new lists are
            // created. The textures are copied into a new list before the dictionary is cleared.
            EntityBundle bundle = new EntityBundle(Shapes, Segments, Textures.Values.ToList(), VertexKeys);
            Owner.ResultBatches.Add(bundle);
            Shapes = new List<GeometryBatch>();
            Segments = new List<PointBatch>();
            VertexKeys = new List<MarkerInfo>();
            Textures.Clear();
            VertexKeyIndices.Clear();
        }

        /// <summary>
        /// Seals the current glyph layouts and markers into a table, then starts empty ones.
        /// MarkerIndices is cleared so that marker indices start again from zero.
        /// </summary>
        internal void FinishLayer()
        {
            LookupTable table = new LookupTable(TextLayouts, Markers);
            Owner.LayerGroups.Add(table);
            TextLayouts = new Dictionary<string, PathBuilder>();
            MarkerIndices.Clear();
            Markers = new List<RotatedPoint>();
        }

        /// <summary>
        /// Records the element that opened the new layer and shifts every slot one step older. The
        /// oldest slot's coverage is saved first once the window is full.
        /// </summary>
        internal void PushLayerIndex(int index)
        {
            LayerIndices.Add(index);
            // The oldest slot only holds a real layer after more than LayerDepth pushes; before
            // that, nothing is recorded when it is overwritten.
            if (LayerIndices.Count > LayerDepth)
            {
                double coverage = Owner.MeasureCoverage(new List<Dictionary<uint, Bounds2D>>() { PrimaryBuckets[LayerDepth], SecondaryBuckets[LayerDepth], TertiaryBuckets[LayerDepth] }, LayerBounds[LayerDepth]);
                LayerCoverages.Add(coverage);
            }
            for (int layerSlot = LayerDepth; layerSlot > 0; layerSlot--)
            {
                PrimaryBuckets[layerSlot] = PrimaryBuckets[layerSlot - 1];
                SecondaryBuckets[layerSlot] = SecondaryBuckets[layerSlot - 1];
                TertiaryBuckets[layerSlot] = TertiaryBuckets[layerSlot - 1];
                LayerBounds[layerSlot] = LayerBounds[layerSlot - 1];
            }
            PrimaryBuckets[0] = new Dictionary<uint, Bounds2D>();
            SecondaryBuckets[0] = new Dictionary<uint, Bounds2D>();
            TertiaryBuckets[0] = new Dictionary<uint, Bounds2D>();
            LayerBounds[0] = new Bounds2D();
        }
    }
}
