/*
 * Holds a set of rings as a Clipper2 PathsD, built from Polygon objects or Double2 point lists.
 * Runs intersection, union, difference, offsetting and self-overlap cleanup, each returning a new
 * set. Every constructor ends with UpdateExtent, which records the largest absolute coordinate.
 * The operations use that extent to cap the decimal precision handed to Clipper, so scaled
 * coordinates stay within about 1e12. Results are read back as Polygon rings or nested point
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

internal sealed class PolygonSet
{

    /// <summary>
    /// Never below 1e-9, so the logarithm in LimitPrecision always has a positive divisor, even for
    /// an empty or all-zero set.
    /// </summary>
    private double maximumCoordinate;

    private PathsD rings = new PathsD(0);


    /// <summary>
    /// Wraps Clipper output directly instead of appending to the default empty collection.
    /// </summary>
    private PolygonSet(PathsD sourceRings)
    {
        this.rings = sourceRings;

        UpdateExtent();
    }

    public PolygonSet(Polygon polygon)
    {
        PathD currentRing = new PathD(polygon.GetVertices().Count);

        this.rings.Add(currentRing);

        foreach (Double2 point in polygon.GetVertices())
        {
            currentRing.Add(new Clipper2Lib.PointD(point.X, point.Y));
        }

        UpdateExtent();
    }

    /// <summary>
    /// Adds one ring per polygon in list order; an empty list gives a set with no rings.
    /// </summary>
    public PolygonSet(List<Polygon> polygons)
    {
        foreach (Polygon polygon in polygons)
        {
            PathD currentRing = new PathD(polygon.GetVertices().Count);

            this.rings.Add(currentRing);

            foreach (Double2 point in polygon.GetVertices())
            {
                currentRing.Add(new Clipper2Lib.PointD(point.X, point.Y));
            }
        }

        UpdateExtent();
    }

    public PolygonSet(List<Double2> points)
    {
        PathD currentRing = new PathD(points.Count);

        this.rings.Add(currentRing);

        foreach (Double2 point in points)
        {
            currentRing.Add(new Clipper2Lib.PointD(point.X, point.Y));
        }

        UpdateExtent();
    }

    public PolygonSet(List<List<Double2>> sourceLists)
    {
        foreach (List<Double2> sourceList in sourceLists)
        {
            PathD currentRing = new PathD(sourceList.Count);

            this.rings.Add(currentRing);

            foreach (Double2 point in sourceList)
            {
                currentRing.Add(new Clipper2Lib.PointD(point.X, point.Y));
            }
        }

        UpdateExtent();
    }


    public int RingCount()
    {
        return this.rings.Count();
    }


    /// <summary>
    /// Scans both axes of every vertex, so the extent is the largest |x| or |y|, not a bounding
    /// box.
    /// </summary>
    private void UpdateExtent()
    {
        this.maximumCoordinate = 1e-9;

        foreach (PathD ring in this.rings)
        {
            foreach (Clipper2Lib.PointD vector in ring)
            {
                this.maximumCoordinate = Math.Max(this.maximumCoordinate, Math.Abs(vector.x));

                this.maximumCoordinate = Math.Max(this.maximumCoordinate, Math.Abs(vector.y));
            }
        }
    }


    /// <summary>
    /// Returns null for an index past the end or for a ring with fewer than three points, such as a
    /// degenerate or two-point open result.
    /// </summary>
    public Polygon GetRing(int index)
    {
        if (this.rings.Count <= index || this.rings[index].Count < 3)
        {
            return null;
        }

        Polygon polygon = new Polygon();

        foreach (Clipper2Lib.PointD vector in this.rings[index])
        {
            polygon.AddVertex(new Double2(vector.x, vector.y));
        }

        return polygon;
    }


    /// <summary>
    /// Unlike GetRing, includes every ring regardless of its point count.
    /// </summary>
    public List<List<Double2>> ToNestedLists()
    {
        List<List<Double2>> outputLists = new List<List<Double2>>();

        for (int i = 0; i < this.rings.Count(); i++)
        {
            outputLists.Add(new List<Double2>());

            for (int j = 0; j < this.rings[i].Count(); j++)
            {
                outputLists[i].Add(new Double2(this.rings[i][j].x, this.rings[i][j].y));
            }
        }

        return outputLists;
    }


    /// <summary>
    /// Only 2 selects NonZero; any other value falls back to EvenOdd.
    /// </summary>
    private static FillRule ToClipMode(int fillMode)
    {
        if (fillMode == 2)
        {
            return FillRule.NonZero;
        }

        return FillRule.EvenOdd;
    }


    /// <summary>
    /// For example, an extent of 5000 gives log10(2e8) ≈ 8.3, floored to 8, so a requested
    /// precision of 10 is lowered to 8.
    /// </summary>
    private static int LimitPrecision(PolygonSet polygonSet, int precision)
    {
        int maximumPrecision = (int)Math.Floor(Math.Log10(1e12 / polygonSet.maximumCoordinate));

        return Math.Min(precision, maximumPrecision);
    }

    private static int LimitPrecision(PolygonSet first, PolygonSet second, int precision)
    {
        double maximum = Math.Max(first.maximumCoordinate, second.maximumCoordinate);

        int maximumPrecision = (int)Math.Floor(Math.Log10(1e12 / maximum));

        return Math.Min(precision, maximumPrecision);
    }


    /// <summary>
    /// The argument is the subject, open when isOpen is set, and this set is always a closed clip.
    /// The result comes from the open output when isOpen is set, otherwise from the closed output.
    /// </summary>
    public PolygonSet Intersect(PolygonSet other, int fillMode, bool isOpen, int precision)
    {
        PathsD closedOutput = new PathsD(0);

        PathsD openOutput = new PathsD(0);

        precision = LimitPrecision(this, other, precision);

        ClipperD engine = new ClipperD(precision);

        engine.AddPaths(other.rings, PathType.Subject, isOpen);

        engine.AddPaths(this.rings, PathType.Clip, false);

        engine.Execute(ClipType.Intersection, ToClipMode(fillMode), closedOutput, openOutput);

        if (!isOpen)
        {
            return new PolygonSet(closedOutput);
        }

        return new PolygonSet(openOutput);
    }


    public PolygonSet Union(PolygonSet other, int fillMode, bool isOpen, int precision)
    {
        PathsD closedOutput = new PathsD(0);

        PathsD openOutput = new PathsD(0);

        precision = LimitPrecision(this, other, precision);

        ClipperD engine = new ClipperD(precision);

        engine.AddPaths(other.rings, PathType.Subject, isOpen);

        engine.AddPaths(this.rings, PathType.Clip, false);

        engine.Execute(ClipType.Union, ToClipMode(fillMode), closedOutput, openOutput);

        if (!isOpen)
        {
            return new PolygonSet(closedOutput);
        }

        return new PolygonSet(openOutput);
    }


    /// <summary>
    /// Because the argument is the subject and this set is the clip, a.Difference(b) returns b
    /// minus a.
    /// </summary>
    public PolygonSet Difference(PolygonSet other, int fillMode, bool isOpen, int precision)
    {
        PathsD closedOutput = new PathsD(0);

        PathsD openOutput = new PathsD(0);

        precision = LimitPrecision(this, other, precision);

        ClipperD engine = new ClipperD(precision);

        engine.AddPaths(other.rings, PathType.Subject, isOpen);

        engine.AddPaths(this.rings, PathType.Clip, false);

        engine.Execute(ClipType.Difference, ToClipMode(fillMode), closedOutput, openOutput);

        if (!isOpen)
        {
            return new PolygonSet(closedOutput);
        }

        return new PolygonSet(openOutput);
    }


    /// <summary>
    /// Grows for positive delta and shrinks for negative, with square joins, closed-polygon ends
    /// and a miter limit of 2.
    /// </summary>
    public PolygonSet Offset(double delta, int precision)
    {
        precision = LimitPrecision(this, precision);

        return new PolygonSet(Clipper.InflatePaths(this.rings, delta, Clipper2Lib.JoinType.Square, Clipper2Lib.EndType.Polygon, 2d, precision));
    }


    /// <summary>
    /// A difference with only subject paths returns the filled region under NonZero, merging
    /// overlapping rings. It repeats until the ring count stops changing or reaches one.
    /// </summary>
    public PolygonSet Reduce(int precision)
    {
        precision = LimitPrecision(this, precision);

        PathsD currentRings = this.rings;

        int previousCount;

        do
        {
            previousCount = currentRings.Count;

            ClipperD engine = new ClipperD(precision);

            engine.AddPaths(currentRings, PathType.Subject, false);

            PathsD output = new PathsD(0);

            engine.Execute(ClipType.Difference, FillRule.NonZero, output);

            currentRings = output;
        }
        while (currentRings.Count != previousCount && currentRings.Count != 1);

        return new PolygonSet(currentRings);
    }

}
