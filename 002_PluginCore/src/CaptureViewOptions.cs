/*
 * Holds the options of one view capture (scale, label, dropdown, description and level) behind
 * paired get and set methods. The setters do no checks, so any field never set reads as null, and
 * an unset scale reads as 0.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;

internal sealed class CaptureViewOptions : PluginWeb_AbstractData
{
    private double scale;
    private string label;
    private CAD_Dropdown dropdown;
    private string description;
    private ViewLevel level;

    public double GetScale()
        => scale;

    public void SetScale(double scale)
        => this.scale = scale;

    public string GetLabel()
        => label;

    public void SetLabel(string label)
        => this.label = label;

    public CAD_Dropdown GetDropdown()
        => dropdown;

    public void SetDropdown(CAD_Dropdown dropdown)
        => this.dropdown = dropdown;

    public string GetDescription()
        => description;

    public void SetDescription(string description)
        => this.description = description;

    public ViewLevel GetLevel()
        => level;

    public void SetLevel(ViewLevel level)
        => this.level = level;
}
