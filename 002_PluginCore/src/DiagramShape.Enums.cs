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
/// How a drawing is placed on the page (Origin, ScaleOnly, Center, Custom, Fit). The exporters
/// name two of these values after their drawings: a sheet (Bounds, Perspective) is placed by the
/// custom page offset, its title block's corner, which only Custom reads; a view (Page,
/// Orthogonal) gets a page grown to the drawing and is centred on it.
/// </summary>
internal enum FitType
{
    Origin,
    ScaleOnly,
    Center,
    Custom,
    Fit,
    Bounds = Custom,
    Page = Center,
    Perspective = Custom,
    Orthogonal = Center
}

/// <summary>
/// How a drawing is scaled onto its page: fitted inside, filling it, or at a given scale.
/// DiagramShape's Default is the exporter's own default, Fit.
/// </summary>
internal enum Mode
{
    Fit,
    Fill,
    Scale,
    Default = Fit
}

/// <summary>
/// The detail of a drawing or report view; High is the flagged level of a shape. The exporters'
/// Fine and Model are Extended, the level at which a page grows to hold its drawing (a view's
/// page starts empty).
/// </summary>
internal enum DetailLevel
{
    Normal,
    High,
    Auto,
    Paper,
    Extended,
    Fine = Extended,
    Model = Extended
}
