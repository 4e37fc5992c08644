using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models;

/// <summary>
/// Creates instance of Component Info to send to upload service
/// </summary>
internal class PluginWeb_UploadComponentInfo
{
    /// <summary>
    /// Information about the upload layout being requested
    /// </summary>
    public PluginWeb_UploadLayout Layout { get; set; }

    /// <summary>
    /// Information on the drawings being upoloaded
    /// </summary>
    public List<PluginWeb_File> UploadFiles { get; set; }
}
