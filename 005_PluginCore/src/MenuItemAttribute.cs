/*
 * Method attribute carrying a label and an enabled flag, both fixed at construction; AllowMultiple
 * lets one method hold several instances, each read through Label and IsEnabled.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class MenuItemAttribute : Attribute
{
    private readonly string label;
    private readonly bool enabled;

    public MenuItemAttribute([NotNull] string label, bool enabled)
    {
        this.label = label;
        this.enabled = enabled;
    }

    [NotNull]
    public string Label
    {
        get
        {
            return this.label;
        }
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }
}
