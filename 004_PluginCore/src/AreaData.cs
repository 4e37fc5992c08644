using PluginCore.Shared.Models;

public sealed class AreaData : PluginWeb_AbstractData
{
    public bool IsExported;
    public bool IsValid;
}
