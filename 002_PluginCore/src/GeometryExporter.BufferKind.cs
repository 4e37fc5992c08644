public sealed partial class GeometryExporter
{
    /// <summary>
    /// What a buffer stream holds: None is the untyped stream of an unsplit BufferSet.
    /// </summary>
    public enum BufferKind
    {
        None,
        Int16,
        Int32,
        Int16Interleaved
    }
}
