/*
 * Integer 2-D point whose double and Clipper2 PointD constructors round to the nearest long,
 * optionally after scaling; equality compares both coordinates and + and - work per coordinate.
 */
using System;

internal struct RoundedPoint
{
    public long X;
    public long Y;

    public RoundedPoint(RoundedPoint point)
        : this()
    {
        this.X = point.X;
        this.Y = point.Y;
    }

    public RoundedPoint(long x, long y)
        : this()
    {
        this.X = x;
        this.Y = y;
    }

    public RoundedPoint(double x, double y)
        : this()
    {
        // Math.Round rounds halves to even: 2.5 gives 2 and 3.5 gives 4.
        this.X = (long)Math.Round(x);
        this.Y = (long)Math.Round(y);
    }

    public RoundedPoint(Clipper2Lib.PointD point)
        : this()
    {
        this.X = (long)Math.Round(point.x);
        this.Y = (long)Math.Round(point.y);
    }

    public RoundedPoint(RoundedPoint point, double scalar)
        : this()
    {
        // The scalar applies before rounding: (3, 5) times 0.5 is (1.5, 2.5), which rounds to (2,
        // 2).
        this.X = (long)Math.Round((double)point.X * scalar);
        this.Y = (long)Math.Round((double)point.Y * scalar);
    }

    public RoundedPoint(Clipper2Lib.PointD point, double scalar)
        : this()
    {
        this.X = (long)Math.Round(point.x * scalar);
        this.Y = (long)Math.Round(point.y * scalar);
    }

    public static bool operator ==(RoundedPoint a, RoundedPoint b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(RoundedPoint a, RoundedPoint b)
    {
        return a.X != b.X || a.Y != b.Y;
    }

    public static RoundedPoint operator +(RoundedPoint a, RoundedPoint b)
    {
        return new RoundedPoint(a.X + b.X, a.Y + b.Y);
    }

    public static RoundedPoint operator -(RoundedPoint a, RoundedPoint b)
    {
        return new RoundedPoint(a.X - b.X, a.Y - b.Y);
    }

    public override string ToString() => string.Format(ResourceDecoder.GetString(1125790706), this.X, this.Y);

    public override bool Equals(object o)
    {
        // Only a boxed RoundedPoint can be equal; the comparison defers to ==.
        return o != null && o is RoundedPoint && this == (RoundedPoint)o;
    }

    /// <summary>
    /// Every point hashes to 0, which keeps equal points' hashes equal as Equals requires.
    /// </summary>
    public override int GetHashCode() => 0;
}
