/*
 * Upload-specific client proxy that inherits the base page calls and adds one-way calls for export
 * results, cancellation state, file list refreshes, per-file messages and column visibility. Every
 * method hands CallOneWay its own method identity and its arguments in parameter order. The
 * overridden namespace also replaces the base value when inherited methods read the property.
 */
using PluginCore.RPC;
using PluginCore.Shared.Services;
using System;
using System.Collections.Generic;
using System.Reflection;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.ClientServices
{
    class UploadClientService : BaseClientService
    {
        public override string ClientServiceNamespace => "UploadClientService";

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            CallOneWay(MethodBase.GetCurrentMethod(), new object[] { exportResult });
        }

        public void SetCancelInProgress()
        {
            CallOneWay(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void BlockUploadCancellation()
        {
            CallOneWay(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            CallOneWay(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
        }

        public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
        {
            CallOneWay(MethodBase.GetCurrentMethod(), new object[] { fileToUpdate, msg });
        }

        /// <summary>
        /// The column ID and the new visibility go as a pair, in this order, and no result comes
        /// back.
        /// </summary>
        public void UpdateColumnVisibility(int columnId, bool newVisibility)
        {
            CallOneWay(MethodBase.GetCurrentMethod(), new object[] { columnId, newVisibility });
        }
    }
}
