/// <summary>
/// Labelled, weighted integer rectangle carrying a separate double-precision X/Y offset.
/// </summary>
internal sealed class LayoutBox
{
    public string Label;
    public double Weight;
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public double OffsetX;
    public double OffsetY;
}
