/// <summary>
/// View scale built from a point batch's bounds and the given origin with 1000 passed to the base,
/// holding one grid key per vertex; the batch needs at least as many indices as vertices.
/// </summary>
internal sealed class SegmentedChunk : ViewScale
{
    public GridKey[] Segments;
    public SegmentedChunk(PointBatch batch, Double2 origin)
        : base(batch.Bounds, origin, 1000)
    {
        Segments = new GridKey[batch.Vertices.Length];
        for (int i = 0; i < batch.Vertices.Length; i++)
        {
            Segments[i] = new GridKey(batch.Vertices[i], batch.Bounds, Scale, batch.Indices[i]);
        }
    }
}
