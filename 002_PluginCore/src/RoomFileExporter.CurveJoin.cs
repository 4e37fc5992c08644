internal sealed partial class RoomFileExporter
{
    /// <summary>
    /// How two boundary curves are joined at a corner (UpdateCurve): at the intersection of
    /// their end segments.
    /// </summary>
    public enum CurveJoin
    {
        Intersect
    }
}
