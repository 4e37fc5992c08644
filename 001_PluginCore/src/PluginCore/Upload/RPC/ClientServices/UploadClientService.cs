/*
 * Client service in the "Upload" namespace that adds calls to the web side for export results,
 * cancel state, file list updates, per-file messages and column visibility. Each method forwards
 * its own method info and arguments through CallWeb. The methods inherited from the Shared client
 * service stay available on it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.ClientServices
{
  internal class UploadClientService : BaseClientService
  {
    public override string ClientServiceNamespace => "Upload";

    public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), new object[] { exportResult });
    }

    public void SetCancelInProgress()
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), Array.Empty<object>());
    }

    public void BlockUploadCancellation()
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), Array.Empty<object>());
    }

    public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
    {
      // The whole list goes in as one argument rather than being spread across the array.
      this.CallWeb(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
    }

    public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), new object[] { fileToUpdate, msg });
    }

    public void UpdateColumnVisibility(int columnId, bool newVisibility)
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), new object[] { columnId, newVisibility });
    }
  }
}
