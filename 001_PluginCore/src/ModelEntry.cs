internal sealed class ModelEntry
{
    public string Id;
    public string Name;
    public string Path;
    public RoomMetrics Metrics;
    public ImportBatch Batch;
}
