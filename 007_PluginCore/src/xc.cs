/*
 * Groups several helpers for a point and geometry pipeline. Point batches are bounded and split
 * into chunks on background tasks, with results kept in call order and one shared bounds object. A
 * key type compares resources by name and category, and a sphere type tests against segments and
 * boxes. A scene snapshot copies ids and builds its sets in parallel, and a guard asks before
 * overwriting a path. Plane predicates, tangent offsets and a weighted blend combine in
 * ComputeMonotoneTangents to estimate where two segments cross.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

internal sealed class PointChunk
{
    public Float2[] Points;

    public uint[] Ids;

    public Bounds2D Bounds;

    public PointChunk(Float2[] points, uint[] ids, Bounds2D bounds)
    {
        Points = points;
        Ids = ids;
        Bounds = bounds;
    }

    /// <summary>
    /// ToArray copies both lists, so later edits to the caller's lists do not reach this chunk.
    /// </summary>
    public PointChunk(List<Float2> points, List<uint> ids, Bounds2D bounds)
    {
        Points = points.ToArray();
        Ids = ids.ToArray();
        Bounds = bounds;
    }

    /// <summary>
    /// Queues one task per call and adds it to tasks. The caller must wait on tasks before reading
    /// results or bounds, and must keep points and ids unchanged until then.
    /// </summary>
    internal static void ScheduleChunk(List<List<PointChunk>> results, List<Float2> points, List<uint> ids, int chunkSize, Bounds2D bounds, List<Task> tasks)
    {
        int resultIndex;
        // The slot is reserved under the lock before the task starts, so each batch lands at its
        // call index whatever order the tasks finish in. Until its task ends, the slot holds an
        // empty list.
        lock (results)
        {
            resultIndex = results.Count;
            results.Add(new List<PointChunk>());
        }

        tasks.Add(Task.Run(() =>
        {
            Bounds2D localBounds = new Bounds2D();
            foreach (Float2 point in points)
            {
                localBounds.ExpandToInclude(point.bml, point.bmm);
            }

            // Each task builds its own bounds without locking, then merges them under a lock on
            // the shared bounds object that every scheduled task writes to.
            lock (bounds)
            {
                bounds.ExpandToInclude(localBounds);
            }

            List<PointChunk> chunks = new List<PointChunk>();
            // Only batches larger than chunkSize go to the splitter. A batch of exactly chunkSize
            // or fewer points becomes one chunk carrying the bounds just measured.
            if (points.Count > chunkSize)
            {
                ChunkSplitter splitter = new ChunkSplitter(points, ids);
                chunks = splitter.lez(chunkSize);
            }
            else
            {
                chunks.Add(new PointChunk(points, ids, localBounds));
            }

            lock (results)
            {
                results[resultIndex] = chunks;
            }
        }));
    }
}

/// <summary>
/// Two keys are equal when Name and category match. The TypeBinding they were made from is ignored,
/// so keys from different bindings can be equal.
/// </summary>
internal sealed class ResourceKey : IEquatable<ResourceKey>
{
    private readonly string name;

    private readonly ElementKind category;

    private readonly TypeBinding source;

    public string Name => name;

    public ResourceKey(TypeBinding binding)
    {
        source = binding;
        name = binding.Name;
        category = binding.CreateBinding();
    }

    public ElementKind GetCategory()
    {
        return category;
    }

    public TypeBinding GetSource()
    {
        return source;
    }

    public bool Equals(ResourceKey other)
    {
        if (Name.Equals(other.Name))
        {
            return GetCategory() == other.GetCategory();
        }

        return false;
    }

    public override bool Equals(object obj)
    {
        ResourceKey other = obj as ResourceKey;
        if (other == null)
        {
            return false;
        }

        return Name.Equals(other.Name) && GetCategory() == other.GetCategory();
    }

    public override int GetHashCode()
    {
        // The hash uses the same two parts as Equals, which keeps equal keys in the same hash
        // bucket.
        return (Name + GetCategory().ToString()).GetHashCode();
    }
}

internal struct Sphere
{
    public FloatVector3 Center;

    public float Radius;

    /// <summary>
    /// Projects the centre onto the line, takes the squared perpendicular distance, and from it the
    /// half chord. For start (-5,0,0), end (5,0,0), centre (0,1,0) and radius 2: projection 5,
    /// distance² 1, half chord √3, so entry ≈3.27 and exit ≈6.73.
    /// </summary>
    public bool IntersectsSegment(FloatVector3 start, FloatVector3 end)
    {
        FloatVector3 offset = Center - start;
        float projection = offset.Dot(FloatVector3.Normalized(end - start));
        float distanceSquared = offset.Dot(offset) - projection * projection;
        float num3 = Radius * Radius - distanceSquared;
        if (num3 < 0f)
        {
            return false;
        }

        float num4 = (float)Math.Sqrt(num3);
        float num5 = projection - num4;
        float num6 = projection + num4;
        // The sphere must be entered before the segment's length of 10 and left after 0, so the
        // example above returns true.
        if (!(num5 < start.Distance(end)))
        {
            return false;
        }

        return num6 > 0f;
    }

    /// <summary>
    /// Subtracts, on each axis where the centre lies outside the box, the squared gap to the nearer
    /// face. For radius 1 and a centre 0.5 beyond MaxCorner.X, 1 − 0.25 = 0.75 stays positive. The
    /// strict test means a sphere that only touches the box gives false.
    /// </summary>
    public bool IntersectsBox(BoundingBox box)
    {
        Vector3D center = Center.ToDoubleVector3();
        float radius = Radius;
        Func<double, double> square = value => value * value;
        double remaining = radius * radius;
        if (center.X < box.MinCorner.X)
        {
            remaining -= square(center.X - box.MinCorner.X);
        }
        else if (center.X > box.MaxCorner.X)
        {
            remaining -= square(center.X - box.MaxCorner.X);
        }

        if (center.Y < box.MinCorner.Y)
        {
            remaining -= square(center.Y - box.MinCorner.Y);
        }
        else if (center.Y > box.MaxCorner.Y)
        {
            remaining -= square(center.Y - box.MaxCorner.Y);
        }

        if (center.Z < box.MinCorner.Z)
        {
            remaining -= square(center.Z - box.MinCorner.Z);
        }
        else if (center.Z > box.MaxCorner.Z)
        {
            remaining -= square(center.Z - box.MaxCorner.Z);
        }

        return remaining > 0.0;
    }
}

internal sealed class SceneData
{
    public uint[] PrimaryIds;

    public uint[] SecondaryIds;

    public LineSet[] Lines;

    public ArcSet[] Arcs;

    public MeshSet[] Meshes;

    /// <summary>
    /// Ids are copied in order. Each Parallel.For iteration writes only its own index, and
    /// Parallel.For returns after every iteration ends, so the arrays are full when the constructor
    /// returns.
    /// </summary>
    public SceneData(ModelData source, Double2 options)
    {
        PrimaryIds = new uint[source.gnu.Count];
        SecondaryIds = new uint[source.gnu.Count];
        for (int i = 0; i < source.gnu.Count; i++)
        {
            SnapPoint snapPoint = source.gnu[i];
            PrimaryIds[i] = snapPoint.Major;
            SecondaryIds[i] = snapPoint.Minor;
        }

        Lines = new LineSet[source.gns.Count];
        Arcs = new ArcSet[source.gnr.Count];
        Meshes = new MeshSet[source.gnt.Count];
        Parallel.For(0, source.gns.Count, index => Lines[index] = new LineSet(source.gns[index], options));
        Parallel.For(0, source.gnr.Count, index => Arcs[index] = new ArcSet(source.gnr[index], options));
        Parallel.For(0, source.gnt.Count, index => Meshes[index] = new MeshSet(source.gnt[index], options));
    }
}

[ComVisible(false)]
public sealed class OverwriteGuard
{
    /// <summary>
    /// Shows an OK/Cancel warning naming the path. Cancel throws OperationException to stop the
    /// caller, and OK simply returns.
    /// </summary>
    public static void ConfirmOverwrite(string path)
    {
        ErrorLogger logger = ErrorLogger.GetInstance();
        if (DialogService.jhr(logger.Log(ResourceDecoder.GetString(1125831760) + path + ResourceDecoder.GetString(1125831796), null, false, false), ResourceDecoder.GetString(1125832138), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Cancel)
        {
            throw new FmSession.OperationException(ResourceDecoder.GetString(1125831760) + path + ResourceDecoder.GetString(1125832170));
        }
    }
}

internal static class GeometryHelpers
{
    /// <summary>
    /// Because two's complement keeps the low bit for negative odd numbers, EvenOdd gives true for
    /// -3 as well as 3. AbsGeqTwo accepts -2 but not 1. Any other kind throws.
    /// </summary>
    public static bool EvaluateCondition(FontKind kind, int value)
    {
        switch (kind)
        {
            case FontKind.EvenOdd:
                return (value & 1) == 1;
            case FontKind.NonZero:
                return value != 0;
            case FontKind.Positive:
                return value > 0;
            case FontKind.Negative:
                return value < 0;
            case FontKind.AbsGeqTwo:
                return value >= 2 || value <= -2;
            default:
                throw new Exception(ResourceDecoder.GetString(1125838825));
        }
    }

    /// <summary>
    /// Tests the sign of twice the signed triangle area. Collinear or repeated points give zero and
    /// count as true.
    /// </summary>
    public static bool IsCounterClockwise(Geometry.Point2 a, Geometry.Point2 b, Geometry.Point2 c)
    {
        return a.dwi * (b.dwj - c.dwj) + b.dwi * (c.dwj - a.dwj) + c.dwi * (a.dwj - b.dwj) >= 0f;
    }

    public static bool IsSamePoint(Geometry.Point2 a, Geometry.Point2 b)
    {
        if (a.dwi == b.dwi)
        {
            return a.dwj == b.dwj;
        }

        return false;
    }

    /// <summary>
    /// Orders points by x, then by y. Equal points count as before each other in both directions.
    /// </summary>
    public static bool IsBeforeByX(Geometry.Point2 a, Geometry.Point2 b)
    {
        if (!(a.dwi < b.dwi))
        {
            if (a.dwi == b.dwi)
            {
                return a.dwj <= b.dwj;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// For b lying between a and c in x, returns how far b sits from chord ac in y. The smaller of
    /// the two x gaps drives the interpolation. For a(0,0), b(1,2), c(3,0), the gaps 1 and 2 give 2
    /// − 0 + 0·(1/3) = 2. If the total gap is not positive, it returns 0.
    /// </summary>
    public static float ComputeTangentY(Geometry.Point2 a, Geometry.Point2 b, Geometry.Point2 c)
    {
        float num = b.dwi - a.dwi;
        float num2 = c.dwi - b.dwi;
        if (num + num2 > 0f)
        {
            if (num < num2)
            {
                return b.dwj - a.dwj + (a.dwj - c.dwj) * (num / (num + num2));
            }

            return b.dwj - c.dwj + (c.dwj - a.dwj) * (num2 / (num + num2));
        }

        return 0f;
    }

    /// <summary>
    /// Gives the same offset multiplied by the total gap, with no division, so its sign matches.
    /// For the example above it gives 2·1 + 2·2 = 6.
    /// </summary>
    public static float ComputeTangentYRaw(Geometry.Point2 a, Geometry.Point2 b, Geometry.Point2 c)
    {
        float num = b.dwi - a.dwi;
        float num2 = c.dwi - b.dwi;
        if (num + num2 > 0f)
        {
            return (b.dwj - c.dwj) * num + (b.dwj - a.dwj) * num2;
        }

        return 0f;
    }

    public static bool IsBeforeByY(Geometry.Point2 a, Geometry.Point2 b)
    {
        if (a.dwj < b.dwj)
        {
            return true;
        }

        if (a.dwj == b.dwj)
        {
            return a.dwi <= b.dwi;
        }

        return false;
    }

    /// <summary>
    /// Does the same as ComputeTangentY with x and y swapped.
    /// </summary>
    public static float ComputeTangentX(Geometry.Point2 a, Geometry.Point2 b, Geometry.Point2 c)
    {
        float num = b.dwj - a.dwj;
        float num2 = c.dwj - b.dwj;
        if (num + num2 > 0f)
        {
            if (num < num2)
            {
                return b.dwi - a.dwi + (a.dwi - c.dwi) * (num / (num + num2));
            }

            return b.dwi - c.dwi + (c.dwi - a.dwi) * (num2 / (num + num2));
        }

        return 0f;
    }

    public static float ComputeTangentXRaw(Geometry.Point2 a, Geometry.Point2 b, Geometry.Point2 c)
    {
        float num = b.dwj - a.dwj;
        float num2 = c.dwj - b.dwj;
        if (num + num2 > 0f)
        {
            return (b.dwi - c.dwi) * num + (b.dwi - a.dwi) * num2;
        }

        return 0f;
    }

    /// <summary>
    /// True when dwy() sorts at or before dws by x then y. When the two are equal, this and
    /// IsOrderedBackward both return true.
    /// </summary>
    public static bool IsOrderedForward(Geometry.Vertex vertex)
    {
        return IsBeforeByX(vertex.dwy(), vertex.dws);
    }

    public static bool IsOrderedBackward(Geometry.Vertex vertex)
    {
        return IsBeforeByX(vertex.dws, vertex.dwy());
    }

    public static float ManhattanDistance(Geometry.Point2 a, Geometry.Point2 b)
    {
        return Math.Abs(a.dwi - b.dwi) + Math.Abs(a.dwj - b.dwj);
    }

    /// <summary>
    /// Adds to both target and target.dwp, so source and source.dwp must both be set.
    /// </summary>
    public static void AccumulateWeights(Geometry.Vertex target, Geometry.Vertex source)
    {
        target.dwv += source.dwv;
        target.dwp.dwv += source.dwp.dwv;
    }

    /// <summary>
    /// Interpolates between the values by the clamped weights. The farther value gets the smaller
    /// share, using the formula with the smaller fraction. For weights 1 and 3 with values 0 and 8,
    /// the result is 0 + 8·(1/4) = 2. Two zero weights give the midpoint.
    /// </summary>
    public static float Blend(float weightA, float valueA, float weightB, float valueB)
    {
        if (weightA < 0f)
        {
            weightA = 0f;
        }

        if (weightB < 0f)
        {
            weightB = 0f;
        }

        if (weightA <= weightB)
        {
            if (!(weightB == 0f))
            {
                return valueA + (valueB - valueA) * (weightA / (weightA + weightB));
            }

            return (valueA + valueB) / 2f;
        }

        return valueB + (valueA - valueB) * (weightB / (weightA + weightB));
    }

    private static void Swap(ref Geometry.Point2 a, ref Geometry.Point2 b)
    {
        Geometry.Point2 temp = a;
        a = b;
        b = temp;
    }

    /// <summary>
    /// Works out x, then y, each on its own, and writes them into result. After sorting, each
    /// segment runs forward and segment a starts first.
    /// </summary>
    public static void ComputeMonotoneTangents(Geometry.Point2 a1, Geometry.Point2 a2, Geometry.Point2 b1, Geometry.Point2 b2, Geometry.Point2 result)
    {
        if (!IsBeforeByX(a1, a2))
        {
            Swap(ref a1, ref a2);
        }

        if (!IsBeforeByX(b1, b2))
        {
            Swap(ref b1, ref b2);
        }

        if (!IsBeforeByX(a1, b1))
        {
            Swap(ref a1, ref b1);
            Swap(ref a2, ref b2);
        }

        // If b starts at or after a ends, the spans do not overlap, and x is put midway across the
        // gap.
        if (!IsBeforeByX(b1, a2))
        {
            result.dwi = (b1.dwi + a2.dwi) / 2f;
        }
        else if (IsBeforeByX(a2, b2))
        {
            // In the overlapping case, b1's offset from segment a and a2's offset from segment b
            // weight a blend between b1 and a2. If the offsets sum to a negative value, both are
            // negated so the blend sees positive weights.
            float weightA = ComputeTangentY(a1, b1, a2);
            float weightB = ComputeTangentY(b1, a2, b2);
            if (weightA + weightB < 0f)
            {
                weightA = 0f - weightA;
                weightB = 0f - weightB;
            }

            result.dwi = Blend(weightA, b1.dwi, weightB, a2.dwi);
        }
        else
        {
            // Here b's span lies inside a's, so the offsets of b1 and b2 from segment a weight a
            // blend between them. The second offset is negated because b crosses a between those
            // two ends.
            float weightA2 = ComputeTangentYRaw(a1, b1, a2);
            float weightB2 = 0f - ComputeTangentYRaw(a1, b2, a2);
            if (weightA2 + weightB2 < 0f)
            {
                weightA2 = 0f - weightA2;
                weightB2 = 0f - weightB2;
            }

            result.dwi = Blend(weightA2, b1.dwi, weightB2, b2.dwi);
        }

        // Re-sorts by y so the same three cases can find the y coordinate with the transposed
        // helpers.
        if (!IsBeforeByY(a1, a2))
        {
            Swap(ref a1, ref a2);
        }

        if (!IsBeforeByY(b1, b2))
        {
            Swap(ref b1, ref b2);
        }

        if (!IsBeforeByY(a1, b1))
        {
            Swap(ref a1, ref b1);
            Swap(ref a2, ref b2);
        }

        if (!IsBeforeByY(b1, a2))
        {
            result.dwj = (b1.dwj + a2.dwj) / 2f;
        }
        else if (IsBeforeByY(a2, b2))
        {
            float weightA3 = ComputeTangentX(a1, b1, a2);
            float weightB3 = ComputeTangentX(b1, a2, b2);
            if (weightA3 + weightB3 < 0f)
            {
                weightA3 = 0f - weightA3;
                weightB3 = 0f - weightB3;
            }

            result.dwj = Blend(weightA3, b1.dwj, weightB3, a2.dwj);
        }
        else
        {
            float weightA4 = ComputeTangentXRaw(a1, b1, a2);
            float weightB4 = 0f - ComputeTangentXRaw(a1, b2, a2);
            if (weightA4 + weightB4 < 0f)
            {
                weightA4 = 0f - weightA4;
                weightB4 = 0f - weightB4;
            }

            result.dwj = Blend(weightA4, b1.dwj, weightB4, b2.dwj);
        }
    }
}
