/// <summary>
/// The version and payload attributes are read elsewhere; changing the field layout may need the
/// version raised.
/// </summary>
[NullableContext(2)]
[Payload(0)]
internal sealed class SpatialNode
{
    public Cell MinBounds;
    public Cell MaxBounds;
    public long Size;
    public double Volume;
    public int Depth;
    public int Count;
    public int Index;
    public NodeValue Geometry;
    /// <summary>
    /// Parent and the four child links make this a tree node; nulls mark missing neighbours or the
    /// root.
    /// </summary>
    public SpatialNode Parent;
    public SpatialNode Left;
    public SpatialNode Right;
    public SpatialNode Front;
    public SpatialNode Back;
    public TreeNode4 Material;
    public ObjectKey Tag;
    /// <summary>
    /// Internal state that is not part of the public shape of the node.
    /// </summary>
    internal bool IsDirty;
    internal SpatialOwner Owner;
}
