using System.Collections.Generic;

/// <summary>
/// Groups four batch lists; the constructor replaces the initial empty lists with whatever is
/// passed, so a null argument leaves that field null.
/// </summary>
internal sealed class EntityBundle
{
    internal List<GeometryBatch> entries = new List<GeometryBatch>();
    internal List<PointBatch> sections = new List<PointBatch>();
    internal List<ModelPayload> links = new List<ModelPayload>();
    internal List<MarkerInfo> markers = new List<MarkerInfo>();

    public EntityBundle(List<GeometryBatch> entries, List<PointBatch> sections, List<ModelPayload> links, List<MarkerInfo> markers)
    {
        this.entries = entries;
        this.sections = sections;
        this.links = links;
        this.markers = markers;
    }
}
