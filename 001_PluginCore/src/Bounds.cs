/*
 * An axis-aligned rectangle on long coordinates, with Min as the left/top edge and Max as the
 * right/bottom edge. Size, emptiness, center, containment and overlap are all computed straight
 * from the four fields, and centers and corners are returned as ModelSource points.
 */
using System;

internal struct Bounds
{
    public long MinX;
    public long MinY;
    public long MaxX;
    public long MaxY;

    public Bounds(long left,
              long top,
              long right,
              long bottom)
    {
        this.MinX = left;
        this.MinY = top;
        this.MaxX = right;
        this.MaxY = bottom;
    }

    /// <summary>
    /// Both settings give a box that IsEmpty reports as empty: true gives a zero box at the origin,
    /// and false gives inverted extremes with each Min above its Max.
    /// </summary>
    public Bounds(bool newContent)
    {
        if (newContent)
        {
            this.MinX = 0;
            this.MinY = 0;
            this.MaxX = 0;
            this.MaxY = 0;
        }
        else
        {
            this.MinX = long.MaxValue;
            this.MinY = long.MaxValue;
            this.MaxX = long.MinValue;
            this.MaxY = long.MinValue;
        }
    }

    public Bounds(Bounds aabb)
    {
        this.MinX = aabb.MinX;
        this.MinY = aabb.MinY;
        this.MaxX = aabb.MaxX;
        this.MaxY = aabb.MaxY;
    }

    /// <summary>
    /// Setting a size keeps Min fixed and moves Max, so Width = 5 on MinX = 2 gives MaxX = 7.
    /// </summary>
    public long Width
    {
        get => this.MaxX - this.MinX;
        set => this.MaxX = this.MinX + value;
    }

    public long Height
    {
        get => this.MaxY - this.MinY;
        set => this.MaxY = this.MinY + value;
    }

    public bool IsEmpty()
    {
        // Zero or negative extent on either axis counts as empty, so a 10 by 0 box is empty.
        if (this.MaxY <= this.MinY || this.MaxX <= this.MinX)
        {
            return true;
        }

        return false;
    }

    public ModelSource GetCenter()
    {
        // Integer division truncates toward zero: MinX 1 and MaxX 4 give 2, and -5 with 0 gives
        // -2.
        var x = (this.MinX + this.MaxX) / 2L;
        var y = (this.MinY + this.MaxY) / 2L;

        var coord = new ModelSource(x,
                                 y);

        return coord;
    }

    public bool Contains(ModelSource aabb)
    {
        // The comparisons are strict, so a point lying on an edge is not contained, unlike
        // Contains(Bounds) below, which accepts shared edges.
        if (aabb.bwk > this.MinX && aabb.bwk < this.MaxX && aabb.bwl > this.MinY && aabb.bwl < this.MaxY)
        {
            return true;
        }

        return false;
    }

    public bool Contains(Bounds aabb)
    {
        if (aabb.MinX >= this.MinX && aabb.MaxX <= this.MaxX && aabb.MinY >= this.MinY && aabb.MaxY <= this.MaxY)
        {
            return true;
        }

        return false;
    }

    public bool Intersects(Bounds aabb2)
    {
        var left = Math.Max(this.MinX, aabb2.MinX);
        var num = Math.Min(this.MaxX, aabb2.MaxX);
        var top = Math.Max(this.MinY, aabb2.MinY);
        var num2 = Math.Min(this.MaxY, aabb2.MaxY);

        // The test uses <=, so boxes that only touch count: X ranges [0,10] and [10,20] give left
        // 10 and num 10, so the result is true.
        return left <= num && top <= num2;
    }

    [NullableContext(1)]
    public NodeValue GetCorners()
    {
        var pointMap = new NodeValue(4);

        pointMap.Add(new ModelSource(this.MinX, this.MinY));

        pointMap.Add(new ModelSource(this.MaxX, this.MinY));

        pointMap.Add(new ModelSource(this.MaxX, this.MaxY));

        pointMap.Add(new ModelSource(this.MinX, this.MaxY));

        return pointMap;
    }
}
