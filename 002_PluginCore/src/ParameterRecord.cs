/// <summary>
/// One parameter of an element as IRoomExporterV2 takes it: RoomAreaExporter.GetParameters fills
/// Head, Body, Tail and Extra with the parameter's name, display value, unit and storage type, and
/// Build writes the first three as a property element. Plain holder of four strings with no checks;
/// any field may be null.
/// </summary>
public struct ParameterRecord
{
    public string Head;
    public string Body;
    public string Tail;
    public string Extra;

    public ParameterRecord(string head, string body, string tail, string extra)
    {
        Head = head;
        Body = body;
        Tail = tail;
        Extra = extra;
    }
}
