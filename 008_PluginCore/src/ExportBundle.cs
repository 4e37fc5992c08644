/// <summary>
/// Groups raw bytes with level, index and area arrays, plus settings and context blocks.
/// </summary>
internal sealed class ExportBundle
{
    public byte[] Data;
    public PartData[] Levels;
    public int[] Indexes;
    public RoomData[] Areas;
    public RowHeader Settings;
    public SettingsBlock Context;
}
