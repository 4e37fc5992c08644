internal sealed partial class MapRegion
{
    /// <summary>
    /// The kind of a region's outline, read and written as a number. 0, the default that the
    /// writer leaves out, has no name; Polygon is a closed outline.
    /// </summary>
    public enum PlanKind
    {
        Polygon = 1
    }
}
