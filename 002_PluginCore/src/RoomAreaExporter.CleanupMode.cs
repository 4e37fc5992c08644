internal sealed partial class RoomAreaExporter
{
    /// <summary>
    /// How boundary polygons are cleaned up where they meet (CheckAdjustProfilePolygonToCommonPoint).
    /// </summary>
    public enum IFCExportCleanupMode
    {
        None
    }
}
