/// <summary>
/// Plain 2D point value type.
/// </summary>
public struct Point2D2
{
    public double X;
    public double Y;
}
