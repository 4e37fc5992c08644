/// <summary>
/// A name and a value that IRoomExporterV2's Build writes as one attribute of a room's element
/// (RoomAreaExporter: the room's name, number and area). A pair of strings with public mutable
/// fields.
/// </summary>
public struct AttributePair
{
    public AttributePair(string first, string second)
    {
        this.First = first;
        this.Second = second;
    }

    public string First;

    public string Second;
}
