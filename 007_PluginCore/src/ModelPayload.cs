internal sealed class ModelPayload
{
    public byte[] rawData;
    public FloatVector3[] items;
    public int[] indices;
    public Float2[] entries;
    public Bounds2D header;
    public EdgeKind metadata;
}
