/// <summary>
/// The units and page boxes of ShapeFactory's page sizes: a page is read in points and scaled into
/// the unit asked for; the box says which box of the page the converter tool measures (its number
/// is handed to the tool).
/// </summary>
internal sealed partial class ShapeFactory
{
    public enum PageUnit
    {
        Point,
        Meter,
        Centimeter,
        Inch
    }

    public enum PageBox
    {
        Crop
    }
}
