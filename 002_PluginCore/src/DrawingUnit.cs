/// <summary>
/// The unit of a drawing's coordinates: page points or inches.
/// </summary>
internal enum DrawingUnit
{
    Page,
    Inch
}
