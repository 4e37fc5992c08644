/*
 * Extends PluginWeb_AbstractData with a boolean flag and a text label, each read and written
 * through plain get and set methods.
 */
using PluginCore.Shared.Models;

public sealed class WebItemData : PluginWeb_AbstractData
{
    private bool flag;
    private string label;
    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }
}
