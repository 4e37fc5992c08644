/*
 * A plain holder for export settings: a title, a description, a list of WebPayloadModel items and
 * notes, each stored and returned as given, without checks.
 */
using System.Collections.Generic;
using PluginCore.Shared.Models;

public sealed class ExportOptions : PluginWeb_AbstractData
{
    private string title;

    private string description;

    private List<WebPayloadModel> items;

    private string notes;

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public string Description
    {
        get
        {
            return this.description;
        }

        set
        {
            this.description = value;
        }
    }

    public List<WebPayloadModel> GetItems()
    {
        return this.items;
    }

    public void SetItems(List<WebPayloadModel> cboModel_ItemsSource)
    {
        // The list is kept by reference, so later changes made by the caller show through
        // GetItems.
        this.items = cboModel_ItemsSource;
    }

    public string GetNotes()
    {
        return this.notes;
    }

    public void SetNotes(string value)
    {
        this.notes = value;
    }
}
