/*
 * Sends upload-page notifications, such as export results, cancellation state, file list updates
 * and column visibility changes, under its own client service namespace, while still offering the
 * page notifications inherited from BaseClientService.
 */
using System;
using System.Reflection;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.ClientServices
{
    internal class UploadClientService : PluginCore.Shared.Services.BaseClientService
    {
        public override string ClientServiceNamespace => "PluginCore.Upload.RPC.Services";

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { exportResult });
        }

        /// <summary>
        /// SetCancelInProgress and BlockUploadCancellation carry no arguments, so only the method
        /// identity is sent.
        /// </summary>
        public void SetCancelInProgress()
        {
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void BlockUploadCancellation()
        {
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// The whole updated file list goes out in one notification, while UpdateModelFileWithMsg
        /// sends a single file together with its message.
        /// </summary>
        public void UpdateAngularWebFiles(System.Collections.Generic.List<PluginWeb_File> updatedFiles)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
        }

        public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { fileToUpdate, msg });
        }

        public void UpdateColumnVisibility(int columnId, bool newVisibility)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { columnId, newVisibility });
        }
    }
}
