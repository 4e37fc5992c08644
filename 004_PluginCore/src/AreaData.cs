using PluginCore.Shared.Models;

// Moved out of UploadRecords.cs.

public sealed class AreaData : PluginWeb_AbstractData
{
    public bool IsExported;
    public bool IsValid;
}
