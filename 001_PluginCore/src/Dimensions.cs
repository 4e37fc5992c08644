/// <summary>
/// Mutable width and height pair of doubles; both are zero when default-constructed.
/// </summary>
public struct Dimensions
{
    public double Width;
    public double Height;
}
