/*
 * Builds batches of 2D points with their ids and partitions them on background tasks.
 * ScheduleBatch reserves a slot in a shared result list and then starts a task. The task widens a
 * shared bounds object by every input point, then has a SpatialPartitioner split the chosen
 * indices into GeometryBatch objects. Each batch carries its own copy of the points and ids, the
 * bounds it was built with and a level number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

internal sealed class GeometryBatch
{
    public Float2[] Elements;
    public int[] Indices;
    public uint[] Ids;
    internal Bounds2D Accumulator;
    internal int Level;

    public GeometryBatch(List<Float2> points, List<uint> ids, int[] indices, bool useAll, Bounds2D bounds, int level)
    {
        this.Initialize(points, ids, indices, useAll, bounds, level);
    }

    public GeometryBatch(List<Float2> points, List<uint> ids, List<int> indices, bool useAll, Bounds2D bounds, int level)
    {
        this.Initialize(points, ids, indices.ToArray(), useAll, bounds, level);
    }

    /// <summary>
    /// When useAll is false, only the indexed entries are gathered and Indices stays null. For
    /// example, indices [2,0] yield Elements [points[2], points[0]] and the matching ids in the
    /// same order.
    /// </summary>
    private void Initialize(List<Float2> points, List<uint> ids, int[] indices, bool useAll, Bounds2D bounds, int level)
    {
        if (useAll)
        {
            this.Elements = points.ToArray();
            this.Indices = indices;
            this.Ids = ids.ToArray();
        }
        else
        {
            this.Elements = new Float2[indices.Length];
            this.Ids = new uint[indices.Length];
            for (int index = 0; index < indices.Length; ++index)
            {
                this.Elements[index] = points[indices[index]];
                this.Ids[index] = ids[indices[index]];
            }
        }
        this.Accumulator = bounds;
        this.Level = level;
    }

    internal static void ScheduleBatch(List<List<GeometryBatch>> results, List<Float2> points, List<uint> ids, List<int> elementIndices, List<int> order, int levelIndex, Bounds2D bounds, List<Task> tasks)
    {
        int idx;
        // Reserving the slot under the lock keeps results in scheduling order even though the
        // tasks finish in any order. Each slot holds an empty list until its task replaces it.
        lock (results)
        {
            idx = results.Count;
            results.Add(new List<GeometryBatch>());
        }
        // Callers must wait on tasks before reading results or bounds.
        tasks.Add(Task.Run(() =>
        {
            // The bounds are taken over every point in the list, not only those named by
            // elementIndices.
            Bounds2D localBounds = new Bounds2D();
            foreach (Float2 point in points)
                localBounds.ExpandToInclude((double)point.X, (double)point.Y);
            // The shared bounds object is itself the lock, because several tasks merge into it.
            lock (bounds)
                bounds.ExpandToInclude(localBounds);
            SpatialPartitioner partitioner = new SpatialPartitioner(points, ids);
            List<GeometryBatch> batches = partitioner.Partition(elementIndices, levelIndex, order);
            lock (results)
                results[idx] = batches;
        }));
    }
}
