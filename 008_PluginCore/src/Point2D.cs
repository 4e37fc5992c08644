/// <summary>
/// Mutable value type holding a double X and Y coordinate.
/// </summary>
public struct Point2D
{
    public double X;
    public double Y;
}
