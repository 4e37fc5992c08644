internal sealed class ModelPayload
{
    public byte[] rawData;
    public Vector33[] items;
    public int[] indices;
    public Float2[] entries;
    public BoundingBox4 header;
    public EdgeKind metadata;
}
