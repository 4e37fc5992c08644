using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds a set of 2D rings and wraps the clip engine for boolean, offset and reduce operations.
/// maximumCoordinate caps the integer precision the engine is given.
/// </summary>
internal sealed class PolygonSet
{

    private double maximumCoordinate;

    private TextRunList rings = new TextRunList(0);


    /// <summary>
    /// Takes ownership of the engine's output list without copying it.
    /// </summary>
    private PolygonSet(TextRunList sourceRings)
    {
        this.rings = sourceRings;

        UpdateExtent();
    }

    public PolygonSet(Polygon polygon)
    {
        FixedCellList currentRing = new FixedCellList(polygon.GetVertices().Count);

        this.rings.Add(currentRing);

        foreach (Point2D2 point in polygon.GetVertices())
        {
            currentRing.Add(new Vector22(point.X, point.Y));
        }

        UpdateExtent();
    }

    public PolygonSet(List<Polygon> polygons)
    {
        foreach (Polygon polygon in polygons)
        {
            FixedCellList currentRing = new FixedCellList(polygon.GetVertices().Count);

            this.rings.Add(currentRing);

            foreach (Point2D2 point in polygon.GetVertices())
            {
                currentRing.Add(new Vector22(point.X, point.Y));
            }
        }

        UpdateExtent();
    }

    public PolygonSet(List<Point2D2> points)
    {
        FixedCellList currentRing = new FixedCellList(points.Count);

        this.rings.Add(currentRing);

        foreach (Point2D2 point in points)
        {
            currentRing.Add(new Vector22(point.X, point.Y));
        }

        UpdateExtent();
    }

    public PolygonSet(List<List<Point2D2>> sourceLists)
    {
        foreach (List<Point2D2> sourceList in sourceLists)
        {
            FixedCellList currentRing = new FixedCellList(sourceList.Count);

            this.rings.Add(currentRing);

            foreach (Point2D2 point in sourceList)
            {
                currentRing.Add(new Vector22(point.X, point.Y));
            }
        }

        UpdateExtent();
    }


    public int RingCount()
    {
        return this.rings.Count();
    }


    /// <summary>
    /// The floor of 1e-9 prevents division by zero in LimitPrecision when the set is empty or all
    /// coordinates are zero.
    /// </summary>
    private void UpdateExtent()
    {
        this.maximumCoordinate = 1e-9;

        foreach (FixedCellList ring in this.rings)
        {
            foreach (Vector22 vector in ring)
            {
                this.maximumCoordinate = Math.Max(this.maximumCoordinate, Math.Abs(vector.X));

                this.maximumCoordinate = Math.Max(this.maximumCoordinate, Math.Abs(vector.Y));
            }
        }
    }


    /// <summary>
    /// Returns null for an index past the end or for a ring with fewer than 3 vertices. A negative
    /// index is not checked.
    /// </summary>
    public Polygon GetRing(int index)
    {
        if (this.rings.Count <= index || this.rings[index].Count < 3)
        {
            return null;
        }

        Polygon polygon = new Polygon();

        foreach (Vector22 vector in this.rings[index])
        {
            polygon.AddVertex(new Point2D2(vector.X, vector.Y));
        }

        return polygon;
    }


    public List<List<Point2D2>> ToNestedLists()
    {
        List<List<Point2D2>> outputLists = new List<List<Point2D2>>();

        for (int i = 0; i < this.rings.Count(); i++)
        {
            outputLists.Add(new List<Point2D2>());

            for (int j = 0; j < this.rings[i].Count(); j++)
            {
                outputLists[i].Add(new Point2D2(this.rings[i][j].X, this.rings[i][j].Y));
            }
        }

        return outputLists;
    }


    /// <summary>
    /// Only 2 selects non-zero filling; every other value means even-odd.
    /// </summary>
    private static ClipMode ToClipMode(int fillMode)
    {
        if (fillMode == 2)
        {
            return ClipMode.NonZero;
        }

        return ClipMode.EvenOdd;
    }


    /// <summary>
    /// Keeps the scaled coordinates within about 1e12. For example, a maximum coordinate of 5000
    /// gives floor(log10(2e8)) = 8, so a request for 10 decimals is lowered to 8.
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
    /// The argument is the subject and this set is the clip; only the subject can be open. isOpen
    /// decides which output list is returned.
    /// </summary>
    public PolygonSet Intersect(PolygonSet other, int fillMode, bool isOpen, int precision)
    {
        TextRunList closedOutput = new TextRunList(0);

        TextRunList openOutput = new TextRunList(0);

        precision = LimitPrecision(this, other, precision);

        ClipEngine engine = new ClipEngine(precision);

        engine.dzo(other.rings, ClipRole.Subject, isOpen);

        engine.dzo(this.rings, ClipRole.Clip, false);

        engine.dzs(ClipOperation.Intersection, ToClipMode(fillMode), closedOutput, openOutput);

        if (!isOpen)
        {
            return new PolygonSet(closedOutput);
        }

        return new PolygonSet(openOutput);
    }


    public PolygonSet Union(PolygonSet other, int fillMode, bool isOpen, int precision)
    {
        TextRunList closedOutput = new TextRunList(0);

        TextRunList openOutput = new TextRunList(0);

        precision = LimitPrecision(this, other, precision);

        ClipEngine engine = new ClipEngine(precision);

        engine.dzo(other.rings, ClipRole.Subject, isOpen);

        engine.dzo(this.rings, ClipRole.Clip, false);

        engine.dzs(ClipOperation.Union, ToClipMode(fillMode), closedOutput, openOutput);

        if (!isOpen)
        {
            return new PolygonSet(closedOutput);
        }

        return new PolygonSet(openOutput);
    }


    /// <summary>
    /// Because the argument is the subject, this computes other minus this.
    /// </summary>
    public PolygonSet Difference(PolygonSet other, int fillMode, bool isOpen, int precision)
    {
        TextRunList closedOutput = new TextRunList(0);

        TextRunList openOutput = new TextRunList(0);

        precision = LimitPrecision(this, other, precision);

        ClipEngine engine = new ClipEngine(precision);

        engine.dzo(other.rings, ClipRole.Subject, isOpen);

        engine.dzo(this.rings, ClipRole.Clip, false);

        engine.dzs(ClipOperation.Difference, ToClipMode(fillMode), closedOutput, openOutput);

        if (!isOpen)
        {
            return new PolygonSet(closedOutput);
        }

        return new PolygonSet(openOutput);
    }


    public PolygonSet Offset(double delta, int precision)
    {
        precision = LimitPrecision(this, precision);

        return new PolygonSet(ListOps.kei(this.rings, delta, EndType.Butt, JoinType.Square, 2d, precision));
    }


    /// <summary>
    /// Repeats a self-difference with non-zero fill until the ring count stops changing or reaches
    /// one, which merges overlapping rings. An empty set loops once and returns empty.
    /// </summary>
    public PolygonSet Reduce(int precision)
    {
        precision = LimitPrecision(this, precision);

        TextRunList currentRings = this.rings;

        int previousCount;

        do
        {
            previousCount = currentRings.Count;

            ClipEngine engine = new ClipEngine(precision);

            engine.dzo(currentRings, ClipRole.Subject, false);

            TextRunList output = new TextRunList(0);

            engine.dzs(ClipOperation.Difference, ClipMode.NonZero, output);

            currentRings = output;
        }
        while (currentRings.Count != previousCount && currentRings.Count != 1);

        return new PolygonSet(currentRings);
    }

}
