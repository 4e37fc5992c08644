internal sealed class ViewRect
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}
