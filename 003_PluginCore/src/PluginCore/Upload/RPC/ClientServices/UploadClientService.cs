/*
 * Upload-specific client service that adds its own forwarding calls to the reload/lock/message
 * calls inherited from BaseClientService. Each method passes its own metadata and arguments to
 * CallMethodInApp. It overrides ClientServiceNamespace with the same fixed string as its base.
 */
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;
using System.Reflection;

namespace PluginCore.Upload.RPC.ClientServices
{
  internal class UploadClientService : PluginCore.Shared.Services.BaseClientService
  {
    public override string ClientServiceNamespace
    {
      get
      {
        return "CalbedexFM";
      }
    }

    public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod(), exportResult);
    }

    public void SetCancelInProgress()
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod());
    }

    public void BlockUploadCancellation()
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// The list is passed as given, so an empty list is forwarded rather than skipped.
    /// </summary>
    public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod(), updatedFiles);
    }

    public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod(), fileToUpdate, msg);
    }

    /// <summary>
    /// The column ID is not checked against any known column before it is forwarded.
    /// </summary>
    public void UpdateColumnVisibility(int columnId, bool newVisibility)
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod(), columnId, newVisibility);
    }
  }
}
