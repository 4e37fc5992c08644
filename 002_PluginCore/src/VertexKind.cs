/// <summary>
/// The kind of a polygon vertex in the sweep that splits a polygon into monotone pieces
/// (PolygonTriangulator, on each PolygonVertex); Free marks a vertex not yet classified.
/// </summary>
internal enum VertexKind
{
    None,
    Free,
    Regular,
    Start,
    End,
    Split,
    Merge
}
