internal sealed class ModelPayload
{
    public byte[] rawData;
    public FloatVector3[] items;
    public int[] indices;
    public Float2[] entries;
    public BoundingBox4 header;
    public EdgeKind metadata;
}
