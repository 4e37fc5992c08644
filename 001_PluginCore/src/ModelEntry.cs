// Moved out of DataModels.cs, which is left out as a duplicate; no other file declares ModelEntry.
internal sealed class ModelEntry
{
    public string Id;
    public string Name;
    public string Path;
    public RoomMetrics Metrics;
    public ImportBatch Batch;
}
