/// <summary>
/// Mutable value-type pair of doubles; it copies on assignment and defaults to (0, 0).
/// </summary>
public struct Double2
{
    public double X;
    public double Y;
}
