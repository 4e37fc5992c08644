/// <summary>
/// Rectangle stored as its left, top, right and bottom edges rather than as a size.
/// </summary>
internal sealed class Rectangle
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}
