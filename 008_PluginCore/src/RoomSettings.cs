/// <summary>
/// Room name, code, width, length, height and area, with nullable elevations, offset, clearance and
/// margin where null means no value was given.
/// </summary>
internal sealed class RoomSettings
{
    public string Name;
    public string Code;
    public double Width;
    public double Length;
    public double Height;
    public double Area;
    public double? MinElevation;
    public double? MaxElevation;
    public double? Offset;
    public double? Clearance;
    public double? Margin;
}
