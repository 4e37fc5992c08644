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
/// How a drawn region is filled: not at all, with nothing to draw, or in the foreground colour.
/// </summary>
public enum FillKind
{
    NoFill,
    Empty,
    Foreground
}
