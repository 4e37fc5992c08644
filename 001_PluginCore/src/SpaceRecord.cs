internal sealed class SpaceRecord
{
    public string Code;
    public double Area;
    public int FloorIndex;
    public int Rows;
    public int Columns;
    public int Sequence;
    public double Width;
    public double Depth;
}
