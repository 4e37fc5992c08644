/*
 * Upload-specific client service that adds export result, cancellation, file update and column
 * visibility calls to the inherited page actions. Each method passes its own MethodBase plus its
 * arguments to CallAngular, so the C# method name and parameter list are what gets handed across.
 * Renaming a method or reordering its parameters therefore changes what CallAngular receives.
 */
namespace PluginCore.Upload.RPC.ClientServices
{
    using System.Collections.Generic;
    using System.Reflection;
    using PluginCore.Shared.Services;
    using PluginCore.Upload.RPC.Models;

    internal class UploadClientService : BaseClientService
    {
        /// <summary>
        /// Overrides the base value with this class's own fully qualified name.
        /// </summary>
        public override string ClientServiceNamespace => "PluginCore.Upload.RPC.ClientServices.UploadClientService";

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            this.CallAngular(MethodInfo.GetCurrentMethod(), exportResult);
        }

        public void SetCancelInProgress()
        {
            this.CallAngular(MethodInfo.GetCurrentMethod());
        }

        public void BlockUploadCancellation()
        {
            this.CallAngular(MethodInfo.GetCurrentMethod());
        }

        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            this.CallAngular(MethodInfo.GetCurrentMethod(), updatedFiles);
        }

        public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
        {
            this.CallAngular(MethodInfo.GetCurrentMethod(), fileToUpdate, msg);
        }

        /// <summary>
        /// Passes the column ID and its new visibility flag through unchanged.
        /// </summary>
        public void UpdateColumnVisibility(int columnId, bool newVisibility)
        {
            this.CallAngular(MethodInfo.GetCurrentMethod(), columnId, newVisibility);
        }
    }
}
