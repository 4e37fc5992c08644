/*
 * Models an axis-aligned rectangle with long coordinates. It offers constructors for explicit,
 * all-zero or inverted corners, derived width, height and center, inclusion and overlap tests, and
 * a four-corner polygon.
 */
using System;

/// <summary>
/// Axis aligned rectangle with integer coordinates.
/// </summary>
internal struct Bounds
{
    public long MinX;
    public long MinY;
    public long MaxX;
    public long MaxY;

    public Bounds(long minX, long minY, long maxX, long maxY)
    {
        MinX = minX;
        MinY = minY;
        MaxX = maxX;
        MaxY = maxY;
    }

    /// <summary>
    /// With false, Min is set to long.MaxValue and Max to long.MinValue, so any first point taken
    /// in becomes both corners, and IsEmpty reports true until then.
    /// </summary>
    public Bounds(bool zero)
    {
        if (zero)
        {
            MinX = 0L;
            MinY = 0L;
            MaxX = 0L;
            MaxY = 0L;
            return;
        }
        MinX = long.MaxValue;
        MinY = long.MaxValue;
        MaxX = long.MinValue;
        MaxY = long.MinValue;
    }

    public Bounds(Bounds other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        MaxX = other.MaxX;
        MaxY = other.MaxY;
    }

    public long Width
    {
        get { return MaxX - MinX; }
        // Setting Width or Height keeps the min corner fixed and moves only the max corner.
        set { MaxX = MinX + value; }
    }

    public long Height
    {
        get { return MaxY - MinY; }
        set { MaxY = MinY + value; }
    }

    public bool IsEmpty()
    {
        // A rectangle with zero width or zero height also counts as empty.
        if (MaxY <= MinY)
        {
            return true;
        }
        return MaxX <= MinX;
    }

    public Cell Center()
    {
        // The sum is divided with integer division, which truncates toward zero: X from 1 to 4
        // gives 2, and X from -4 to -1 gives -2.
        return new Cell((MinX + MaxX) / 2L, (MinY + MaxY) / 2L);
    }

    public bool ContainsPoint(Cell point)
    {
        // The comparisons are strict, so a point on an edge is not contained. Contains and
        // Intersects use inclusive comparisons instead.
        if (point.X > MinX && point.X < MaxX && point.Y > MinY)
        {
            return point.Y < MaxY;
        }
        return false;
    }

    public bool Contains(Bounds other)
    {
        if (other.MinX >= MinX && other.MaxX <= MaxX && other.MinY >= MinY)
        {
            return other.MaxY <= MaxY;
        }
        return false;
    }

    public bool Intersects(Bounds other)
    {
        // Boxes that only touch still intersect: MaxX 5 against another box's MinX 5 gives 5 > 5,
        // which is false.
        if (Math.Max(MinX, other.MinX) > Math.Min(MaxX, other.MaxX))
        {
            return false;
        }
        return Math.Max(MinY, other.MinY) <= Math.Min(MaxY, other.MaxY);
    }

    public Line2 ToPolygon()
    {
        // The corners are added in the order min-min, max-min, max-max, min-max.
        Line2 polygon = new Line2(4);
        polygon.Add(new Cell(MinX, MinY));
        polygon.Add(new Cell(MaxX, MinY));
        polygon.Add(new Cell(MaxX, MaxY));
        polygon.Add(new Cell(MinX, MaxY));
        return polygon;
    }
}
