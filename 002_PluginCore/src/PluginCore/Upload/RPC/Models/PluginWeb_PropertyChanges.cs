using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models;

/// <summary>
/// Property changes model
/// </summary>
internal class PluginWeb_PropertyChanges
{
    /// <summary>
    /// GUID of the selected drawing
    /// </summary>
    public string Guid { get; set; }

    /// <summary>
    /// Property changes to the selected drawing
    /// </summary>
    public List<ValueHolder> Changes { get; set; }
}
