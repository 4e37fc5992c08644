/// <summary>
/// The paper sizes of a printed page, from A0 down to A10.
/// </summary>
internal enum Frame
{
    A0,
    A1,
    A2,
    A3,
    A4,
    A5,
    A6,
    A7,
    A8,
    A9,
    A10
}

/// <summary>
/// The orientation of a page.
/// </summary>
internal enum Fill
{
    Portrait,
    Landscape
}

/// <summary>
/// How a drawing is placed: on the page (Origin, ScaleOnly, Center, Custom, Fit), by its bounds
/// or its page, and as a perspective or orthogonal view of the model.
/// </summary>
internal enum FitType
{
    Origin,
    ScaleOnly,
    Center,
    Custom,
    Fit,
    Bounds,
    Page,
    Perspective,
    Orthogonal
}

/// <summary>
/// How a drawing is scaled onto its page: fitted inside, filling it, or at a given scale.
/// </summary>
internal enum Mode
{
    Default,
    Fit,
    Fill,
    Scale
}

/// <summary>
/// The detail of a drawing or report view; High is the flagged level of a shape.
/// </summary>
internal enum DetailLevel
{
    Normal,
    High,
    Fine,
    Model,
    Auto,
    Paper,
    Extended
}
