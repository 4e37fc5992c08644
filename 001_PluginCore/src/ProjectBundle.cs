using System.Collections.Generic;

internal sealed class ProjectBundle
{
    public List<ModelEntry> Models;
    public List<SheetRecord> Sheets;
}
