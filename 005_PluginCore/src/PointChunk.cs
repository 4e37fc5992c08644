/*
 * Holds a subset of 2D points with their handles, bounds and level, and starts background jobs
 * that partition points into lists of such chunks. StartPartition reserves a result slot under a
 * lock, then queues a task. The task widens the shared bounds by the points' extent and stores the
 * Partitioner's chunks in that slot, so callers must wait on the collected tasks before reading
 * results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

internal sealed class PointChunk
{
    public Float2[] Points;
    public int[] Indices;
    public uint[] Handles;
    internal BoundingBox2 Bounds;
    internal int Level;

    public PointChunk(List<Float2> points, List<uint> handles, int[] indices, bool takeAll, BoundingBox2 bounds, int level)
    {
        Initialize(points, handles, indices, takeAll, bounds, level);
    }

    public PointChunk(List<Float2> points, List<uint> handles, List<int> indices, bool takeAll, BoundingBox2 bounds, int level)
    {
        Initialize(points, handles, indices.ToArray(), takeAll, bounds, level);
    }

    /// <summary>
    /// With takeAll, whole lists are copied and indices kept as given. Otherwise only the indexed
    /// points and handles are gathered in index order, so Points[i] pairs with Handles[i] and
    /// Indices stays null.
    /// </summary>
    private void Initialize(List<Float2> points, List<uint> handles, int[] indices, bool takeAll, BoundingBox2 bounds, int level)
    {
        if (takeAll)
        {
            Points = points.ToArray();
            Indices = indices;
            Handles = handles.ToArray();
        }
        else
        {
            Points = new Float2[indices.Length];
            Handles = new uint[indices.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                Points[i] = points[indices[i]];
                Handles[i] = handles[indices[i]];
            }
        }
        Bounds = bounds;
        Level = level;
    }

    internal static void StartPartition(List<List<PointChunk>> results, List<Float2> points, List<uint> ids, List<int> indexes, List<int> levels, int level, BoundingBox2 bounds, List<Task> tasks)
    {
        // Taking the slot index before the task runs keeps result order matching call order, even
        // though tasks finish in any order.
        int resultIndex;
        lock (results)
        {
            resultIndex = results.Count;
            results.Add(new List<PointChunk>());
        }
        tasks.Add(Task.Run(() =>
        {
            var localBounds = new BoundingBox2();
            foreach (var point in points)
            {
                localBounds.ghd(point.X, point.Y);
            }
            // The bounds object is shared across tasks, so merging under its lock keeps concurrent
            // updates from interleaving.
            lock (bounds)
            {
                bounds.ghd(localBounds);
            }
            var partitioner = new Partitioner(points, ids);
            List<PointChunk> chunks = partitioner.egm(indexes, level, levels);
            lock (results)
            {
                results[resultIndex] = chunks;
            }
        }));
    }
}
