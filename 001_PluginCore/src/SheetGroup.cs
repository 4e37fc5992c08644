using System.Collections.Generic;

internal sealed class SheetGroup
{
    public string Title;
    public List<SheetItem> Items;
    public bool IsExpanded;
    public bool IsVisible;
    public SheetItem Leader;
    public string Key;
}
