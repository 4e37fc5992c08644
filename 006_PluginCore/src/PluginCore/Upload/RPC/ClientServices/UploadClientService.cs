/*
 * Upload-side client service built on BaseClientService; each method forwards its own MethodBase
 * and arguments to CallClient, so the UI calls for export results, cancellation, file updates and
 * column visibility all go through one path.
 */
using System.Collections.Generic;
using System.Reflection;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.ClientServices;

internal partial class UploadClientService : BaseClientService
{
    /// <summary>
    /// Returns the same Namespace member the base already uses, so inherited and own calls share
    /// one client namespace.
    /// </summary>
    public override string ClientServiceNamespace => Namespace;
    
    public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
    {
        CallClient(MethodBase.GetCurrentMethod(), exportResult);
    }

    public void SetCancelInProgress()
    {
        CallClient(MethodBase.GetCurrentMethod());
    }

    public void BlockUploadCancellation()
    {
        CallClient(MethodBase.GetCurrentMethod());
    }

    public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
    {
        CallClient(MethodBase.GetCurrentMethod(), updatedFiles);
    }

    public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
    {
        CallClient(MethodBase.GetCurrentMethod(), fileToUpdate, msg);
    }

    public void UpdateColumnVisibility(int columnId, bool newVisibility)
    {
        CallClient(MethodBase.GetCurrentMethod(), columnId, newVisibility);
    }
}
