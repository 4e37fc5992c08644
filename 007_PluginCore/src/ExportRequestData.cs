public sealed class ExportRequestData : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    public bool IncludeModels = false;

    public bool IncludeDrawings = false;
}
