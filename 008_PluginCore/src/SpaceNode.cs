/// <summary>
/// Tree node linked to its parent, first and last child, and previous and next siblings, carrying
/// start and end points, length, depth, order, count, a dirty flag and an owning cache entry;
/// reference fields are annotated as nullable.
/// </summary>
[NullableContext(2)]
[Nullable(0)]
internal sealed class SpaceNode
{
    public Point3D Start;
    public Point3D End;
    public long Ticks;
    public double Length;
    public int Depth;
    public int Order;
    public int Count;
    public DataBlock Kind;
    public SpaceNode Parent;
    public SpaceNode FirstChild;
    public SpaceNode NextSibling;
    public SpaceNode PreviousSibling;
    public SpaceNode LastChild;
    public ContextInfo Bounds;
    public SourceInfo Tag;
    internal bool IsDirty;
    internal CacheEntry Owner;
}
