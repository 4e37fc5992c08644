/// <summary>
/// How the values of a data chunk are stored: plain indices, deltas compressed to shorts or ints,
/// vertex deltas, or Default (0): the untyped chunk of an unsplit collection, written unencoded, as
/// GeometryExporter's BufferKind.None.
/// </summary>
internal enum ChunkKind
{
    Default,
    Index,
    DeltaCompShort,
    DeltaCompInt,
    DeltaCompVertex
}
