internal sealed class SectionBounds
{
    public double MinX;
    public double MinY;
    public double MinZ;
    public double Scale;
    public bool IsVisible;
}
