/*
 * Named, coded group of header items with a parent item and visibility and selection flags; Items
 * is null until assigned.
 */
using System.Collections.Generic;

internal sealed class ExportGroup
{
    public string Name;
    public List<HeaderItem> Items;
    public bool IsVisible;
    public bool IsSelected;
    public HeaderItem Parent;
    public string Code;
}
