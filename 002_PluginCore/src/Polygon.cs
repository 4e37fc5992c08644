/*
 * Stores an ordered list of 2D vertices together with an axis-aligned box that the list
 * constructor and AddVertex enlarge as points arrive. Area, perimeter and the point test treat the
 * last vertex as joined back to the first. IsPointInside and IntersectSegments together drive
 * GetOverlapState, which returns -1 when there is no contact, 0 when edges cross or this polygon
 * lies inside the other, and 1 when the other lies inside this one. Vertices are written to XML
 * and read back with AddVertex, which rebuilds the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

#nullable disable
internal sealed class Polygon
{
    private List<Double2> vertices = new List<Double2>();

    private Bounds2D bounds = new Bounds2D();

    public Polygon()
    {
    }

    /// <summary>
    /// The caller's list is kept by reference, so later changes to it bypass the bounds, which are
    /// computed only here.
    /// </summary>
    public Polygon(List<Double2> coordinates)
    {
        SetVertices(coordinates);
        foreach (Double2 item in coordinates)
        {
            bounds.ExpandToInclude(item);
        }
    }

    public List<Double2> GetVertices()
    {
        return vertices;
    }

    private void SetVertices(List<Double2> coordinates)
    {
        vertices = coordinates;
    }

    public Bounds2D GetSpatialIndex()
    {
        return bounds;
    }

    private void SetSpatialIndex(Bounds2D box)
    {
        bounds = box;
    }

    /// <summary>
    /// Averages the vertices rather than computing an area centroid; the square
    /// (0,0),(2,0),(2,2),(0,2) gives (1,1). An empty polygon divides zero by zero and gives NaN.
    /// </summary>
    public Double2 GetCentroid()
    {
        Double2 centroid = new Double2(0.0, 0.0);
        foreach (Double2 vertex in GetVertices())
        {
            centroid.X += vertex.X;
            centroid.Y += vertex.Y;
        }

        centroid.X /= GetVertices().Count();
        centroid.Y /= GetVertices().Count();
        return centroid;
    }

    /// <summary>
    /// Shoelace sum with the wrap-around edge, made positive by Math.Abs. For the square
    /// (0,0),(2,0),(2,2),(0,2) the terms are 0, -4, -4 and 0, so the area is |0.5 × -8| = 4.
    /// </summary>
    public double GetArea()
    {
        double sum = 0.0;
        for (int i = 0; i < GetVertices().Count; i++)
        {
            sum += GetVertices()[(i + 1) % GetVertices().Count].X * GetVertices()[i].Y - GetVertices()[i].X * GetVertices()[(i + 1) % GetVertices().Count].Y;
        }

        return Math.Abs(0.5 * sum);
    }

    /// <summary>
    /// Adds the length of each edge, including the closing one, so the 2×2 square gives 8.
    /// </summary>
    public double GetPerimeter()
    {
        double result = 0.0;
        for (int i = 0; i < GetVertices().Count; i++)
        {
            Double2 next = GetVertices()[(i + 1) % GetVertices().Count];
            result += next.DistanceTo(GetVertices()[i]);
        }

        return result;
    }

    public void AddVertex(Double2 point)
    {
        bounds.ExpandToInclude(point);
        vertices.Add(point);
    }

    private bool ContainsPoint(Double2 point)
    {
        if (GetVertices().Count <= 2)
        {
            return false;
        }

        bool inside = false;
        Double2 previous = GetVertices()[GetVertices().Count - 1];
        Double2 current = GetVertices()[0];
        bool previousAbove = previous.Y >= point.Y;
        for (int i = 1; i < GetVertices().Count; i++)
        {
            bool currentAbove = current.Y >= point.Y;
            if (previousAbove != currentAbove && (current.Y - point.Y) * (previous.X - current.X) >= (current.X - point.X) * (previous.Y - current.Y) == currentAbove)
            {
                inside = !inside;
            }

            previousAbove = currentAbove;
            previous = current;
            current = GetVertices()[i];
        }

        return inside;
    }

    /// <summary>
    /// Even-odd crossing test with the ray pointing up in +Y. Fewer than three vertices means
    /// outside. For the square and the point (1,1), only the top edge from (2,2) to (0,2) toggles
    /// the flag, so the point is inside.
    /// </summary>
    public bool IsPointInside(Double2 point)
    {
        bool inside = false;
        if (GetVertices().Count < 3)
        {
            return false;
        }

        Double2 previous = new Double2(GetVertices()[GetVertices().Count - 1].X, GetVertices()[GetVertices().Count - 1].Y);
        for (int i = 0; i < GetVertices().Count; i++)
        {
            Double2 current = new Double2(GetVertices()[i].X, GetVertices()[i].Y);
            Double2 left;
            Double2 right;
            if (current.X > previous.X)
            {
                left = previous;
                right = current;
            }
            else
            {
                left = current;
                right = previous;
            }

            // The half-open test on X counts an edge only when it strictly spans point.X, which
            // also excludes vertical edges. With left.X < right.X, the cross-product inequality
            // holds when the point lies below the edge line.
            if (current.X < point.X == point.X <= previous.X && (point.Y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (point.X - left.X))
            {
                inside = !inside;
            }

            previous = current;
        }

        return inside;
    }

    /// <summary>
    /// Edge crossings are checked first, then this polygon's vertices against the other, then the
    /// other's vertices against this one. Shared endpoints are not reported by IntersectSegments,
    /// so polygons that only touch at corners fall through to the containment checks.
    /// </summary>
    public int GetOverlapState(Polygon other)
    {
        for (int i = 0; i < vertices.Count; i++)
        {
            Double2 start = vertices[i];
            Double2 end = vertices[(i + 1) % vertices.Count];
            for (int j = 0; j < other.GetVertices().Count; j++)
            {
                Double2 otherStart = other.GetVertices()[j];
                Double2 otherEnd = other.GetVertices()[(j + 1) % other.GetVertices().Count];
                Double2? intersection = IntersectSegments(start, end, otherStart, otherEnd);
                if (intersection.HasValue)
                {
                    return 0;
                }
            }
        }

        foreach (Double2 vertex in GetVertices())
        {
            if (other.IsPointInside(vertex))
            {
                return 0;
            }
        }

        foreach (Double2 otherVertex in other.GetVertices())
        {
            if (IsPointInside(otherVertex))
            {
                return 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Rejects at once when the bounding boxes miss each other. Otherwise the box becomes a
    /// four-vertex polygon, so 1 means the box lies inside this polygon.
    /// </summary>
    public int GetRegionOverlap(Bounds2D box)
    {
        if (!bounds.Intersects(box))
        {
            return -1;
        }

        Polygon rectangle = new Polygon();
        rectangle.AddVertex(box.Min);
        rectangle.AddVertex(new Double2(box.Min.X, box.Max.Y));
        rectangle.AddVertex(box.Max);
        rectangle.AddVertex(new Double2(box.Max.X, box.Min.Y));
        return GetOverlapState(rectangle);
    }

    /// <summary>
    /// Solves firstStart + t·d1 = secondStart + u·d2 with cross products. Both cross values must
    /// lie strictly inside (0, denominator), with an absolute margin of 2E-05 on each side.
    /// Parallel segments have a zero denominator and always give null.
    /// </summary>
    public static Double2? IntersectSegments(Double2 firstStart, Double2 firstEnd, Double2 secondStart, Double2 secondEnd)
    {
        Double2 firstDirection = firstEnd - firstStart;
        Double2 secondDirection = secondEnd - secondStart;
        Double2 offset = secondStart - firstStart;
        double tolerance = 2E-05;
        double firstCross = Double2.Dot(offset, new Double2(-firstDirection.Y, firstDirection.X));
        double secondCross = Double2.Dot(offset, new Double2(-secondDirection.Y, secondDirection.X));
        double denominator = Double2.Dot(firstDirection, new Double2(-secondDirection.Y, secondDirection.X));
        // Either sign of the denominator is handled by mirroring the range. For (0,0)-(2,0)
        // against (1,-1)-(1,1), both crosses are -2 and the denominator is -4, so the else range
        // passes.
        if (denominator > 0.0)
        {
            if (firstCross < 0.0 + tolerance || firstCross + tolerance > denominator)
            {
                return null;
            }

            if (secondCross < 0.0 + tolerance || secondCross + tolerance > denominator)
            {
                return null;
            }
        }
        else
        {
            if (firstCross + tolerance > 0.0 || firstCross < denominator + tolerance)
            {
                return null;
            }

            if (secondCross + tolerance > 0.0 || secondCross < denominator + tolerance)
            {
                return null;
            }
        }

        // The ratio is the parameter along the second segment; in the example it is -2/-4 = 0.5,
        // which gives (1,-1)+(0,2)·0.5 = (1,0).
        double ratio = firstCross / denominator;
        return secondStart + (secondEnd - secondStart) * ratio;
    }

    /// <summary>
    /// One child element per vertex, in list order, with X and Y as attributes; FromXml reads the
    /// same names back.
    /// </summary>
    public XElement ToXml()
    {
        XElement polygonElement = new XElement(StringResolver.Decode(344111044));
        foreach (Double2 item in GetVertices())
        {
            XElement vertexElement = new XElement(StringResolver.Decode(344111649));
            vertexElement.SetAttributeValue(StringResolver.Decode(344109379), item.X);
            vertexElement.SetAttributeValue(StringResolver.Decode(344109387), item.Y);
            polygonElement.Add(vertexElement);
        }

        return polygonElement;
    }

    public static Polygon Parse(string xml)
    {
        return FromXml(XElement.Parse(xml));
    }

    public static Polygon FromXml(XElement element)
    {
        Polygon result = new Polygon();
        foreach (XElement item in element.Elements(StringResolver.Decode(344111649)))
        {
            // X and Y are joined with a separator into one string for Double2.Parse; a missing
            // attribute throws.
            Double2 point = Double2.Parse(item.Attribute(StringResolver.Decode(344109379)).Value + StringResolver.Decode(344073742) + item.Attribute(StringResolver.Decode(344109387)).Value);
            result.AddVertex(point);
        }

        return result;
    }
}
