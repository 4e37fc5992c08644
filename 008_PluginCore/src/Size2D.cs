/// <summary>
/// Value-type width and height as doubles; the default is zero by zero.
/// </summary>
public struct Size2D
{
    public double Width;
    public double Height;
}
