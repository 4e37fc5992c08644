using System;
using System.Collections.Generic;
using Clipper2Lib;

/// <summary>
/// How Tessellator.AddContour takes a contour's points: as given.
/// </summary>
internal enum ContourOrientation
{
    Original
}

/// <summary>
/// The polygon tessellator that PointIndexer drives: contours are added with a payload per point,
/// Tessellate fills the region that the winding rule picks with triangles, and the elements index
/// the vertices (-1 pads a polygon shorter than the size asked for). The filled region is worked
/// out by the Clipper2 package's union under the rule, each outline with its holes is split by
/// PolygonTriangulator, and a vertex that no contour holds (where edges cross) gets its payload
/// from the combine callback, with the nearest input point as its source.
/// </summary>
internal sealed class Tessellator
{
    /// <summary>
    /// What Tessellate writes into its elements: polygons of at most the given size. Nested, so
    /// that it does not hide Revit's ElementType in the global namespace.
    /// </summary>
    public enum ElementType
    {
        Polygons
    }

    private const int Precision = 6;

    private readonly List<TaggedVertex[]> contours = new List<TaggedVertex[]>();

    private TaggedVertex[] vertices = new TaggedVertex[0];

    private int[] elements = new int[0];

    private int elementCount;

    public void AddContour(TaggedVertex[] contour, ContourOrientation orientation)
    {
        contours.Add(contour);
    }

    public TaggedVertex[] GetVertices()
    {
        return vertices;
    }

    public int[] GetElements()
    {
        return elements;
    }

    public int GetElementCount()
    {
        return elementCount;
    }

    private static FillRule ToFillRule(ComparisonKind kind)
    {
        switch (kind)
        {
            case ComparisonKind.Odd:
                return FillRule.EvenOdd;
            case ComparisonKind.Positive:
                return FillRule.Positive;
            case ComparisonKind.Negative:
                return FillRule.Negative;
            default:
                // NonZero, and the font outlines (TrueType and FreeType glyphs fill non-zero).
                return FillRule.NonZero;
        }
    }

    private static long Key(double value)
    {
        return (long)Math.Round(value * 1e6);
    }

    public void Tessellate(ComparisonKind kind, ElementType type, int polygonSize, InvokeHandler combine, Vector3 normal)
    {
        PathsD paths = new PathsD();
        Dictionary<Tuple<long, long>, int> known = new Dictionary<Tuple<long, long>, int>();
        List<TaggedVertex> output = new List<TaggedVertex>();
        List<TaggedVertex> inputs = new List<TaggedVertex>();
        Dictionary<Tuple<long, long>, TaggedVertex> inputsAt = new Dictionary<Tuple<long, long>, TaggedVertex>();
        foreach (TaggedVertex[] contour in contours)
        {
            PathD path = new PathD();
            foreach (TaggedVertex vertex in contour)
            {
                path.Add(new Clipper2Lib.PointD(vertex.Tag.X, vertex.Tag.Y));
                inputs.Add(vertex);
                Tuple<long, long> at = Tuple.Create(Key(vertex.Tag.X), Key(vertex.Tag.Y));
                if (!inputsAt.ContainsKey(at))
                {
                    inputsAt[at] = vertex;
                }
            }
            if (path.Count >= 3)
            {
                paths.Add(path);
            }
        }
        ClipperD clipper = new ClipperD(Precision);
        clipper.AddSubject(paths);
        PolyTreeD tree = new PolyTreeD();
        clipper.Execute(ClipType.Union, ToFillRule(kind), tree);
        List<int> result = new List<int>();
        PolygonTriangulator triangulator = new PolygonTriangulator();
        Stack<PolyPathD> pending = new Stack<PolyPathD>();
        for (int i = 0; i < tree.Count; i++)
        {
            pending.Push(tree[i]);
        }
        while (pending.Count > 0)
        {
            PolyPathD outer = pending.Pop();
            List<Double2> outline = ToPoints(outer.Polygon);
            List<List<Double2>> holes = new List<List<Double2>>();
            List<Double2> all = new List<Double2>(outline);
            for (int i = 0; i < outer.Count; i++)
            {
                PolyPathD hole = outer[i];
                List<Double2> ring = ToPoints(hole.Polygon);
                holes.Add(ring);
                all.AddRange(ring);
                // Islands inside a hole are outlines of their own.
                for (int j = 0; j < hole.Count; j++)
                {
                    pending.Push(hole[j]);
                }
            }
            if (outline.Count < 3)
            {
                continue;
            }
            int[] triangles = triangulator.TriangulateIndices(outline, holes);
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                for (int corner = 0; corner < 3; corner++)
                {
                    result.Add(VertexOf(all[triangles[i + corner]], known, output, inputs, inputsAt, combine));
                }
                for (int pad = 3; pad < polygonSize; pad++)
                {
                    result.Add(-1);
                }
            }
        }
        vertices = output.ToArray();
        elements = result.ToArray();
        elementCount = result.Count / Math.Max(3, polygonSize);
    }

    private static List<Double2> ToPoints(PathD path)
    {
        List<Double2> points = new List<Double2>();
        foreach (Clipper2Lib.PointD point in path)
        {
            points.Add(new Double2(point.x, point.y));
        }
        return points;
    }

    /// <summary>
    /// The index of the output vertex at a point: an input point keeps its payload, and a new point
    /// takes what the combine callback makes of its nearest input point.
    /// </summary>
    private static int VertexOf(Double2 point, Dictionary<Tuple<long, long>, int> known, List<TaggedVertex> output, List<TaggedVertex> inputs, Dictionary<Tuple<long, long>, TaggedVertex> inputsAt, InvokeHandler combine)
    {
        Tuple<long, long> key = Tuple.Create(Key(point.X), Key(point.Y));
        if (known.TryGetValue(key, out int index))
        {
            return index;
        }
        bool found = inputsAt.TryGetValue(key, out TaggedVertex vertex);
        if (!found)
        {
            double best = double.MaxValue;
            foreach (TaggedVertex input in inputs)
            {
                double dx = input.Tag.X - point.X, dy = input.Tag.Y - point.Y;
                if (dx * dx + dy * dy < best)
                {
                    best = dx * dx + dy * dy;
                    vertex = input;
                }
            }
        }
        if (!found)
        {
            Vector3 position = new Vector3((float)point.X, (float)point.Y, 0f);
            object payload = combine(position, new object[] { vertex.Payload }, new float[] { 1f });
            vertex = new TaggedVertex(position, payload);
        }
        known[key] = output.Count;
        output.Add(vertex);
        return known[key];
    }
}
