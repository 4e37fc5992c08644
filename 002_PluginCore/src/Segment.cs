/// <summary>
/// An immutable value that pairs a Cell key with a start and an end SpatialNode, each set once by
/// the constructor.
/// </summary>
[IsReadOnlyAttribute]
[NullableContext(1)]
internal struct Segment
{
    public readonly Cell Key;

    public readonly SpatialNode Start;

    public readonly SpatialNode End;

    public Segment(Cell key, SpatialNode start, SpatialNode end)
    {
        this.Key = key;
        this.Start = start;
        this.End = end;
    }
}
