using System.Collections.Generic;

internal sealed class SheetRecord
{
    public string SheetId;
    public string Title;
    public string Number;
    public List<SpaceRecord> Spaces;
    public Thumbnail Thumbnail;
}
