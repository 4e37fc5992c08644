public sealed class WebFileData : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    public bool IsPublished;
    public bool IsLocked;
}
