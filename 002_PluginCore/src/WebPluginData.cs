/*
 * Holds a plugin's display name, description, category and list of records through get/set pairs
 * and one property that store and return the values as given, including null. The list is kept by
 * reference, so later changes the caller makes to it show up in GetItems.
 */
using System.Collections.Generic;

public sealed class WebPluginData : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    string displayName;
    string description;
    List<WebAbstractRecord> items;
    string category;

    public string GetDisplayName()
    {
        return displayName;
    }

    public void SetDisplayName(string name)
    {
        displayName = name;
    }

    public string Description
    {
        get { return description; }
        set { description = value;}
    }

    public List<WebAbstractRecord> GetItems()
    {
        return items;
    }

    public void SetItems(List<WebAbstractRecord> records)
    {
        items = records;
    }

    public string GetCategory()
    {
        return category;
    }

    public void SetCategory(string value)
    {
        this.category = value;
    }
}
