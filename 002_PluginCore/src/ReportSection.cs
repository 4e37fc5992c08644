/*
 * Holds one report section as a mutable data object: a title and lists of items, links and setting
 * records. Each setter stores the given list reference without copying, so caller and section
 * share it.
 */
using PluginCore.RPC;
using System.Collections.Generic;
using PluginCore.Shared.Models;

public sealed class ReportSection : PluginWeb_AbstractData
{
    private string _title;
    /// <summary>
    /// All three lists stay null until set.
    /// </summary>
    private List<WebItemData> _items;
    private List<WebDataItem> _links;
    private List<SettingRecord> _settings;

    public string GetTitle()
    {
        return _title;
    }
    public void SetTitle(string value)
    {
        _title = value;
    }

    public List<WebItemData> GetItems()
    {
        return _items;
    }
    public void SetItems(List<WebItemData> value)
    {
        _items = value;
    }

    public List<WebDataItem> GetLinks()
    {
        return _links;
    }
    public void SetLinks(List<WebDataItem> value)
    {
        _links = value;
    }

    public List<SettingRecord> GetSettings()
    {
        return _settings;
    }
    public void SetSettings(List<SettingRecord> value)
    {
        _settings = value;
    }
}
