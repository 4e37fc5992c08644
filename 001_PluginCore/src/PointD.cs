/// <summary>
/// Mutable X and Y pair of doubles; both are zero when default-constructed.
/// </summary>
public struct PointD
{
    public double X;
    public double Y;
}
