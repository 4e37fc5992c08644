/// <summary>
/// How the values of a data chunk are stored: plain indices, deltas compressed to shorts or ints,
/// vertex deltas, or the default encoding.
/// </summary>
internal enum ChunkKind
{
    Index,
    DeltaCompShort,
    DeltaCompInt,
    DeltaCompVertex,
    Default
}
