/*
 * Splits a set of 2D points, or index groups over them, into spatially compact batches and
 * renumbers each batch's points locally. Partition and BuildClusters both wrap the input in a
 * PartitionNode and let SplitTree cut it repeatedly into leaves of at most the threshold size
 * where the data allows. They then build one GeometryBatch or PointBatch per leaf in parallel.
 * Fixed six-entry groups, marked by their start offsets in fixedStarts, stay intact through every
 * split and are written before the remaining triangles. XElementValidator checks that an XML
 * element carries a set of required attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using FluentValidation;

internal sealed class SpatialPartitioner
{
    /// <summary>
    /// Parallel lists: a node index selects the same position in both _points and _attributes.
    /// </summary>
    private readonly List<Float2> _points;
    private readonly List<uint> _attributes;

    internal SpatialPartitioner(List<Float2> points, List<uint> attributes)
    {
        _points = points;
        _attributes = attributes;
    }

    /// <summary>
    /// Writes the fixed groups first. For each start offset, its six entries are mapped to local
    /// numbers in first-seen order and written one after another into faceIndices. outIndex is
    /// passed by reference so BuildFaces knows where ordinary triangles begin.
    /// </summary>
    private void AccumulatePoints(PartitionNode bucket, List<Float2> outPoints, List<uint> outAttrs, int[] faceIndices, Dictionary<int, int> lookup, ref int outIndex)
    {
        foreach (int start in bucket.fixedStarts)
        {
            for (int i = start; i < start + 6; i++)
            {
                int pointId = bucket.indices[i];
                // lookup maps a global point index to its local number, so a point shared by
                // several entries is copied into the output lists only once.
                if (!lookup.TryGetValue(pointId, out int mappedIndex))
                {
                    mappedIndex = outPoints.Count;
                    lookup.Add(pointId, mappedIndex);
                    outPoints.Add(_points[pointId]);
                    outAttrs.Add(_attributes[pointId]);
                }
                faceIndices[outIndex++] = mappedIndex;
            }
        }
    }

    /// <summary>
    /// Orders the ordinary triangles so those reusing already-numbered points come first, then
    /// writes them after the fixed groups. Each triangle is rotated to start at the vertex nearest
    /// the previous triangle's last vertex. outIndex arrives by value and only advances locally.
    /// </summary>
    private void SortFaces(PartitionNode bucket, List<Float2> outPoints, List<uint> outAttrs, int[] faceIndices, Dictionary<int, int> lookup, int outIndex)
    {
        int id = 0;
        var faces = new List<SegmentKey>();

        for (int i = 0; i < bucket.indices.Count; i += 3)
        {
            // Skips a fixed group: the extra 3 plus the loop step jump all six entries
            // AccumulatePoints already wrote. A start is matched only if fixedStarts is ascending
            // and the offset falls on a step of three.
            if (id < bucket.fixedStarts.Count && i == bucket.fixedStarts[id])
            {
                i += 3;
                id++;
                continue;
            }

            // Sort key is the smallest local number among the vertices; unmapped vertices count as
            // their global index plus 10000000. Global indices 40, 41, 42 with 41 mapped to local
            // 3 give key 3, so this face comes before any face with no mapped vertex.
            int minIndex = 100000000;
            for (int j = i; j < i + 3; j++)
            {
                if (lookup.TryGetValue(bucket.indices[j], out int found))
                {
                    minIndex = Math.Min(minIndex, found);
                }
                else
                {
                    minIndex = Math.Min(minIndex, bucket.indices[j] + 10000000);
                }
            }

            faces.Add(new SegmentKey { SortKey = minIndex, Start = i });
        }

        // List.Sort is not stable, so faces with equal keys may come out in any order.
        faces.Sort((x, y) => x.SortKey.CompareTo(y.SortKey));

        int anchor = 0;
        foreach (var face in faces)
        {
            for (int j = face.Start; j < face.Start + 3; j++)
            {
                if (!lookup.TryGetValue(bucket.indices[j], out int idx))
                {
                    idx = outPoints.Count;
                    lookup.Add(bucket.indices[j], idx);
                    outPoints.Add(_points[bucket.indices[j]]);
                    outAttrs.Add(_attributes[bucket.indices[j]]);
                }
                faceIndices[outIndex++] = idx;
            }

            // Cyclic rotation keeps the vertex order and winding; it ends after at most two turns.
            // Example: a=5, b=2, c=9 with anchor 2 rotates once to 2, 9, 5.
            while (true)
            {
                int a = faceIndices[outIndex - 3];
                int b = faceIndices[outIndex - 2];
                int c = faceIndices[outIndex - 1];

                int da = Math.Abs(a - anchor);
                int db = Math.Abs(b - anchor);
                int dc = Math.Abs(c - anchor);

                if (da <= db && da <= dc) break;

                faceIndices[outIndex - 3] = b;
                faceIndices[outIndex - 2] = c;
                faceIndices[outIndex - 1] = a;
            }

            // The next triangle is rotated toward this triangle's last vertex.
            anchor = faceIndices[outIndex - 1];
        }
    }

    /// <summary>
    /// Returns the number of distinct points used by the fixed groups, counted before SortFaces
    /// adds more. The lookup is shared, so ordinary triangles reuse the fixed groups' local
    /// numbers.
    /// </summary>
    private int BuildFaces(PartitionNode bucket, List<Float2> outPoints, List<uint> outAttrs, int[] faceIndices)
    {
        var lookup = new Dictionary<int, int>();
        int outIndex = 0;

        if (bucket.fixedStarts.Count > 0)
        {
            AccumulatePoints(bucket, outPoints, outAttrs, faceIndices, lookup, ref outIndex);
        }

        int count = lookup.Count;
        SortFaces(bucket, outPoints, outAttrs, faceIndices, lookup, outIndex);
        return count;
    }

    private GeometryBatch BuildMesh(PartitionNode bucket)
    {
        var points = new List<Float2>();
        var attrs = new List<uint>();
        // Every entry of the node is written exactly once, fixed groups first, so the array
        // matches the node's entry count.
        int[] indices = new int[bucket.indices.Count];

        int count = BuildFaces(bucket, points, attrs, indices);

        return new GeometryBatch(points, attrs, indices, true, bucket.bounds, count);
    }

    internal List<GeometryBatch> Partition(List<int> selectedPoints, int threshold, List<int> selectedFaces)
    {
        var result = new List<GeometryBatch>();

        var bucket = new PartitionNode(_points, _attributes, selectedPoints, selectedFaces);

        if (selectedPoints.Count <= threshold)
        {
            result.Add(BuildMesh(bucket));
        }
        else
        {
            // Depth 3 keeps ordinary entries together as triangles when they move between slabs.
            var buckets = SplitTree(bucket, threshold, 3);
            var meshes = new GeometryBatch[buckets.Count];

            // Buckets are independent; writing by slot keeps the order SplitTree returned.
            Parallel.For(0, buckets.Count, i =>
            {
                var b = buckets[i];
                var mesh = BuildMesh(b);
                lock (meshes)
                {
                    meshes[i] = mesh;
                }
            });

            result.AddRange(meshes);
        }

        return result;
    }

    internal List<PartitionNode> SplitTree(PartitionNode bucket, int max, int depth)
    {
        var queue = new Queue<KeyValuePair<PartitionNode, string>>();
        queue.Enqueue(new KeyValuePair<PartitionNode, string>(bucket, string.Empty));

        // Counts nodes queued plus nodes a running split task still has to enqueue. It drops by
        // one per dequeue, so zero means no work remains anywhere.
        int pending = 1;
        var result = new List<KeyValuePair<PartitionNode, string>>();
        var ev = new ManualResetEvent(true);
        Exception failure = null;

        while (Interlocked.CompareExchange(ref pending, 0, 0) > 0)
        {
            Interlocked.Decrement(ref pending);

            KeyValuePair<PartitionNode, string> item;
            lock (queue)
            {
                item = queue.Dequeue();
                // Reset when the queue drains, so the wait below blocks until a task enqueues or
                // fails.
                if (queue.Count == 0) ev.Reset();
            }

            var current = item.Key;
            var path = item.Value;

            // Empty nodes are dropped; nodes within max become leaves.
            if (current.indices.Count > 0)
            {
                if (current.indices.Count <= max)
                {
                    result.Add(new KeyValuePair<PartitionNode, string>(current, path));
                }
                else
                {
                    // Two slots are reserved before the task starts so the loop cannot finish
                    // while it runs. With adjust true, Split returns at least two nodes because
                    // its last fallback always builds left and right.
                    Interlocked.Add(ref pending, 2);
                    Task.Run(() =>
                    {
                        try
                        {
                        // Splits across the wider side of the bounds; a tie picks Y. minChunk
                        // grows with the node: 1000 entries with max 64 give 125.
                        int axis = current.bounds.Size().X > current.bounds.Size().Y ? 0 : 1;
                        int minChunk = Math.Max(max, current.indices.Count / 8);

                        var splits = current.Split(axis, minChunk, depth, true);
                        if (splits.Count > 2)
                            Interlocked.Add(ref pending, splits.Count - 2);

                        lock (queue)
                        {
                            for (int i = 0; i < splits.Count; i++)
                            {
                                // The child's path extends the parent's with its position.
                                // Children are handed to the loop thread, which alone adds leaves
                                // to result.
                                queue.Enqueue(new KeyValuePair<PartitionNode, string>(splits[i], path + "/" + i));
                            }
                            ev.Set();
                        }
                        }
                        catch (Exception ex)
                        {
                            // The error is stored and the event set so a blocked loop wakes up and
                            // rethrows it on the calling thread.
                            Volatile.Write(ref failure, ex);
                            lock (queue)
                            {
                                ev.Set();
                            }
                        }
                    });
                }
            }

            int remaining;
            lock (queue)
            {
                remaining = queue.Count;
            }

            if (remaining == 0 && Interlocked.CompareExchange(ref pending, 0, 0) > 0)
            {
                if (Volatile.Read(ref failure) == null) ev.WaitOne();
                var error = Volatile.Read(ref failure);
                if (error != null) throw new AggregateException(error);
            }
        }

        // Sorting by path string makes the output order independent of task timing and keeps
        // children of one split together.
        return result.OrderBy(x => x.Value).Select(x => x.Key).ToList();
    }

    internal List<PointBatch> BuildClusters(int threshold)
    {
        var points = new List<int>(_points.Count);
        for (int i = 0; i < _points.Count; i++) points.Add(i);

        var bucket = new PartitionNode(_points, _attributes, points, null);
        // Depth 2 moves ordinary entries two at a time; no fixed groups are given.
        var buckets = SplitTree(bucket, threshold, 2);

        var meshes = new PointBatch[buckets.Count];

        Parallel.For(0, buckets.Count, i =>
        {
            var b = buckets[i];
            // Copies each leaf's points and attributes into local lists in first-seen order.
            var dict = new Dictionary<int, int>();
            var pts = new List<Float2>();
            var attrs = new List<uint>();

            for (int j = 0; j < b.indices.Count; j++)
            {
                int idx = b.indices[j];
                if (!dict.TryGetValue(idx, out int mapped))
                {
                    mapped = pts.Count;
                    dict.Add(idx, mapped);
                    pts.Add(_points[idx]);
                    attrs.Add(_attributes[idx]);
                }
            }

            var mesh = new PointBatch(pts, attrs, b.bounds);
            lock (meshes)
            {
                meshes[i] = mesh;
            }
        });

        return meshes.ToList();
    }

    /// <summary>
    /// indices holds the list passed in, not a copy. fixedStarts are offsets into indices where
    /// six-entry groups begin, expected in ascending order.
    /// </summary>
    internal sealed class PartitionNode
    {
        private readonly List<Float2> _points;
        private readonly List<uint> _attrs;
        internal List<int> indices;
        internal Bounds2D bounds;
        internal List<int> fixedStarts;

        internal PartitionNode(List<Float2> points, List<uint> attrs, List<int> faceIndices, List<int> faces = null)
        {
            _points = points;
            _attrs = attrs;
            indices = faceIndices;
            bounds = new Bounds2D();
            fixedStarts = faces ?? new List<int>();

            foreach (var index in faceIndices)
            {
                bounds.ExpandToInclude((double)points[index].X, (double)points[index].Y);
            }
        }

        /// <summary>
        /// Sorts entry groups into 100 equal slabs along axis, then merges neighbouring slabs into
        /// chunks of at most min entries where possible. If fewer than two chunks result, it tries
        /// the other axis and then splits by position.
        /// </summary>
        public List<PartitionNode> Split(int axis, int min, int depth, bool adjust)
        {
            var partitions = new List<PartitionNode>(100);
            for (int i = 0; i < 100; i++)
            {
                partitions.Add(new PartitionNode(_points, _attrs, new List<int>(), null));
            }

            float minVal = (float)(axis == 0 ? bounds.Min.X : bounds.Min.Y);
            float extent = (float)(axis == 0 ? bounds.Max.X : bounds.Max.Y) - minVal;

            int faceIndex = 0;
            int i0 = 0;
            while (i0 < indices.Count)
            {
                bool hasFace = faceIndex < fixedStarts.Count && i0 == fixedStarts[faceIndex];
                // A fixed group moves as six entries; otherwise depth entries, fewer at the end.
                int end = hasFace ? i0 + 6 : Math.Min(i0 + depth, indices.Count);

                // A group goes by its largest coordinate on the axis, so it lands in a single
                // slab.
                float candidate = minVal;
                if (axis == 0)
                {
                    for (int j = i0; j < end; j++)
                        candidate = Math.Max(candidate, _points[indices[j]].X);
                }
                else
                {
                    for (int j = i0; j < end; j++)
                        candidate = Math.Max(candidate, _points[indices[j]].Y);
                }

                // With minVal 0 and extent 50, a candidate of 12.3 gives slab 24; the maximum, 50,
                // gives 100 and is clamped to 99. Zero extent puts everything in slab 0.
                int bucketIndex = extent == 0f ? 0 : Math.Min(partitions.Count - 1, (int)((candidate - minVal) * 100f / extent));
                var bucket = partitions[bucketIndex];

                if (hasFace)
                {
                    bucket.fixedStarts.Add(bucket.indices.Count);
                    faceIndex++;
                }

                for (int j = i0; j < end; j++)
                {
                    var pt = _points[indices[j]];
                    bucket.bounds.ExpandToInclude((double)pt.X, (double)pt.Y);
                    bucket.indices.Add(indices[j]);
                }

                i0 = end;
            }

            var final = new List<PartitionNode>();
            var cur = partitions[0];

            // Neighbouring slabs are joined while their combined count stays at most min. A single
            // slab larger than min is kept whole.
            foreach (var next in partitions.Skip(1))
            {
                if (cur.indices.Count + next.indices.Count > min)
                {
                    if (cur.indices.Count > 0) final.Add(cur);
                    cur = next;
                }
                else
                {
                    // The shift is read before AddRange so the moved fixedStarts point at their
                    // new offsets.
                    int shift = cur.indices.Count;
                    for (int i = 0; i < next.fixedStarts.Count; i++)
                        cur.fixedStarts.Add(next.fixedStarts[i] + shift);

                    cur.indices.AddRange(next.indices);
                    cur.bounds.ExpandToInclude(next.bounds);
                }
            }

            if (cur.indices.Count > 0)
                final.Add(cur);

            if (final.Count < 2 && adjust)
            {
                partitions.Clear();
                final.Clear();
                // Since + binds tighter than &, (axis + 1) & 1 swaps 0 and 1. adjust is false so
                // this retry cannot recurse again.
                final = Split(axis + 1 & 1, min, depth, false);

                if (final.Count < 2)
                {
                    final.Clear();
                    var left = new PartitionNode(_points, _attrs, new List<int>(), null);
                    var right = new PartitionNode(_points, _attrs, new List<int>(), null);

                    // mid is compared with entry offsets. For example, 30 entries at depth 3 give
                    // mid 5, so only groups starting at 0 and 3 go left.
                    int mid = indices.Count / depth / 2;

                    int f = 0, j = 0;
                    while (j < indices.Count)
                    {
                        var target = j < mid ? left : right;
                        bool hasFace = f < fixedStarts.Count && j == fixedStarts[f];
                        int end = hasFace ? j + 6 : Math.Min(j + depth, indices.Count);

                        if (hasFace)
                        {
                            target.fixedStarts.Add(target.indices.Count);
                            f++;
                        }

                        for (int i2 = j; i2 < end; i2++)
                        {
                            var pt = _points[indices[i2]];
                            target.bounds.ExpandToInclude((double)pt.X, (double)pt.Y);
                            target.indices.Add(indices[i2]);
                        }

                        j = end;
                    }

                    final.Add(left);
                    final.Add(right);
                }
            }

            return final;
        }
    }

    /// <summary>
    /// Pairs a triangle's sort key with its start offset in the node's indices.
    /// </summary>
    private struct SegmentKey
    {
        public int SortKey;
        public int Start;
    }
}

internal sealed class XElementValidator : ReportingValidator<XElement>
{
    public XElementValidator()
    {
        // With Stop, FluentValidation runs no further rules after the first failing one, so only
        // one error code is reported. Rules run in the order declared: attributes present first,
        // then each named attribute.
        ClassLevelCascadeMode = CascadeMode.Stop;

        RuleFor(e => e.HasAttributes)
            .Equal(true)
            .WithErrorCode("AmsLib_101");

        RuleFor(e => e.Attribute("DN"))
            .NotNull()
            .WithErrorCode("AmsLib_102");

        RuleFor(e => e.Attribute("FD"))
            .NotNull()
            .WithErrorCode("AmsLib_103");

        RuleFor(e => e.Attribute("CD"))
            .NotNull()
            .WithErrorCode("AmsLib_104");

        RuleFor(e => e.Attribute("UD"))
            .NotNull()
            .WithErrorCode("AmsLib_105");
    }
}
