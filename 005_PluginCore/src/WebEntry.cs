/*
 * Keeps a private label, read and written only through the two methods, plus a public description
 * field.
 */
using PluginCore.Shared.Models;

public sealed class WebEntry : PluginWeb_AbstractData
{
    private string label;
    public string description;

    public string GetLabel() {
        WebEntry entry = this;
        string result = entry.label;
        return result;
    }

    public void SetLabel(string value) {
        // Stores the value unchecked, so null or empty labels are kept as given.
        label = value;
    }
}
