public sealed class CloudDataItem : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    public bool IsSelected;
    public bool IsReadOnly;
}
