using System.Collections.Generic;

/// <summary>
/// Holds export-settings items together with model-info options. Both lists are null until
/// assigned.
/// </summary>
internal sealed class UploadContainer
{
    public List<ExportSettings2> Items;
    public List<ModelInfo> Options;
}
