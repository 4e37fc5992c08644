/// <summary>
/// Four edge coordinates of a rectangle, each zero until it is set.
/// </summary>
internal sealed class ViewportBounds
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}
