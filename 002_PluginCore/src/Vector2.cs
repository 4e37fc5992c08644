using System;

internal sealed class Vector2
{
    public Vector2(double x, double y)
    {
        this.X = x;
        this.Y = y;
    }

    public double Dot(Vector2 other)
    {
        return this.X * other.X + this.Y * other.Y;
    }

    private double Length()
    {
        return Math.Sqrt(this.X * this.X + this.Y * this.Y);
    }

    /// <summary>
    /// A zero-length vector divides by zero and leaves both components NaN.
    /// </summary>
    public void Normalize()
    {
        double length = this.Length();
        this.X /= length;
        this.Y /= length;
    }

    public static double SignedAngle(Vector2 first, Vector2 second)
    {
        // Cross product over dot product through Atan2 gives degrees in (-180, 180]; positive when
        // second lies counter-clockwise of first.
        return Math.Atan2(first.X * second.Y - second.X * first.Y, first.X * second.X + first.Y * second.Y) * (180.0 / Math.PI);
    }

    public double X;

    public double Y;
}
