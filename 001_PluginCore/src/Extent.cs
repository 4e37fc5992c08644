/// <summary>
/// Mutable top and left pair of doubles; both are zero when default-constructed.
/// </summary>
public struct Extent
{
    public double Top;
    public double Left;
}
