/*
 * Stores a property-definition list that subclasses set; GetItemsSnapshot returns that same list
 * object, or null before SetItems runs.
 */
using System.Collections.Generic;

abstract class ItemHost
{
    private List<BasePropertyDefinition> items;

    protected List<BasePropertyDefinition> GetItems()
    {
        return this.items;
    }

    protected void SetItems(List<BasePropertyDefinition> items)
    {
        this.items = items;
    }

    public List<BasePropertyDefinition> GetItemsSnapshot()
    {
        return (GetItems());
    }
}
