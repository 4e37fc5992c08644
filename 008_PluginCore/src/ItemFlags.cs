/// <summary>
/// Two boolean flags, visible and locked, layered on the shared abstract web data type.
/// </summary>
public sealed class ItemFlags : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    public bool isVisible;
    public bool isLocked;
}
