/// <summary>
/// How an edge of a drawn region or mesh is shown: its outline kind (Sharp, Smooth, Irregular)
/// and its look (Visible, Highlighted, Masked, Translucent).
/// </summary>
public enum EdgeKind
{
    Sharp,
    Smooth,
    Irregular,
    Visible,
    Highlighted,
    Masked,
    Translucent
}

/// <summary>
/// How an image region is filled, as MapRegion.ClassifyEdges finds it: 0 is not yet classified
/// (kept), Empty is clear throughout (ClassifyEdges' NoFill, dropped), Foreground is all white.
/// </summary>
public enum FillKind
{
    Empty = 1,
    Foreground,
    NoFill = Empty
}
