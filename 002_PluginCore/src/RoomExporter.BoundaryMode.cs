internal sealed partial class RoomExporter
{
    /// <summary>
    /// Which side of a boundary segment the adjusted segment ends keep (AdjustSegmentEnds).
    /// </summary>
    private enum BoundaryMode
    {
        Left
    }
}
