/*
 * Adds a flag and a display text, each with a plain getter and setter, to the shared web data base
 * class.
 */
using PluginCore.Shared.Models;

public sealed class PluginWebPayload : PluginWeb_AbstractData
{
    private bool flagged;
    private string displayText;

    public bool IsFlagged() => this.flagged;

    public void SetFlagged(bool value) => this.flagged = value;

    public string GetDisplayText() => this.displayText;

    public void SetDisplayText(string value) => this.displayText = value;
}
