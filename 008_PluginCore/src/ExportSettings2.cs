/// <summary>
/// Holds output path, file name, format string, room scale settings and a tag.
/// </summary>
internal sealed class ExportSettings2
{
    public string OutputPath;
    public string FileName;
    public string Format;
    public RoomSettings Scale;
    public Tag Tag;
}
