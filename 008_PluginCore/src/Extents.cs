/// <summary>
/// Axis-aligned 2D bounds as min/max coordinates, with a separately set emptiness flag.
/// </summary>
internal sealed class Extents
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public bool IsEmpty;
}
