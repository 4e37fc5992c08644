/// <summary>
/// Builds one GridKey per batch element from the batch accumulator, the base-class Scale and the
/// element's id, keeping the batch's indices and level; the base class receives the accumulator,
/// the origin and 1000.
/// </summary>
internal sealed class ShapeCollection : ViewScale
{
    public GridKey[] shapes;
    public int[] indices;
    public int layer;

    public ShapeCollection(GeometryBatch batch, Double2 origin)
        : base(batch.Accumulator, origin, 1000)
    {
        indices = batch.Indices;
        layer = batch.Level;
        shapes = new GridKey[batch.Elements.Length];
        for (int i = 0; i < batch.Elements.Length; i++)
        {
            shapes[i] = new GridKey(batch.Elements[i], batch.Accumulator, Scale, batch.Ids[i]);
        }
    }
}
