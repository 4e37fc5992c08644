/*
 * Axis-aligned rectangle stored as four edges, where a non-empty one has Left below Right and Top
 * below Bottom. The bool constructor gives either a zero rectangle or an inverted one that min and
 * max updates can grow.
 */
using System;

internal struct Rect2
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
    /// <summary>
    /// Setting Width keeps Left and moves Right; with Left 2, Width 5 sets Right to 7.
    /// </summary>
    public double Width { get { return Right - Left; } set { Right = Left + value; } }
    public double Height { get { return Bottom - Top; } set { Bottom = Top + value; } }

    public Rect2(double left, double top, double right, double bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public Rect2(Rect2 rect)
    {
        Left = rect.Left;
        Top = rect.Top;
        Right = rect.Right;
        Bottom = rect.Bottom;
    }

    public Rect2(bool valid)
    {
        if (valid)
        {
            Left = 0;
            Top = 0;
            Right = 0;
            Bottom = 0;
        }
        else
        {
            // Inverted edges mean the first real coordinate compared with min or max replaces
            // these values.
            Left = double.MaxValue;
            Top = double.MaxValue;
            Right = double.MinValue;
            Bottom = double.MinValue;
        }
    }

    public bool IsEmpty()
    {
        // Zero width or height counts as empty, so new Rect2(true) is empty.
        return Bottom <= Top || Right <= Left;
    }

    public Vector22 Center()
    {
        return new Vector22((Left + Right) / 2, (Top + Bottom) / 2);
    }

    public bool Contains(Vector22 v)
    {
        // Strict comparisons put points on an edge outside, while Contains(Rect2) is inclusive.
        return v.X > Left && v.X < Right && v.Y > Top && v.Y < Bottom;
    }

    public bool Contains(Rect2 rect)
    {
        return rect.Left >= Left && rect.Right <= Right && rect.Top >= Top && rect.Bottom <= Bottom;
    }

    public bool IntersectsWith(Rect2 rect)
    {
        double x1 = Math.Max(Left, rect.Left), x2 = Math.Min(Right, rect.Right),
            y1 = Math.Max(Top, rect.Top), y2 = Math.Min(Bottom, rect.Bottom);
        // Rectangles that only share an edge give x1 equal to x2 and do not intersect.
        return (x1 < x2) && (y1 < y2);
    }

    public FixedCellList ToPolygon()
    {
        // Corners go top-left, top-right, bottom-right, bottom-left.
        var s = new FixedCellList(4);
        s.Add(new Vector22(Left, Top));
        s.Add(new Vector22(Right, Top));
        s.Add(new Vector22(Right, Bottom));
        s.Add(new Vector22(Left, Bottom));
        return s;
    }
}
