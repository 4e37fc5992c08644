/// <summary>
/// Holds a code, a title, a position and a size, plus margins and a rotation that stay null unless
/// set.
/// </summary>
internal sealed class PlacementInfo
{
    public string Code;
    public string Title;
    public double X;
    public double Y;
    public double Width;
    public double Height;
    public double? MarginLeft;
    public double? MarginTop;
    public double? MarginRight;
    public double? MarginBottom;
    public double? Rotation;
}
