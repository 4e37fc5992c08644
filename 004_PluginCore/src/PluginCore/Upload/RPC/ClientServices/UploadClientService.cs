/*
 * Extends the base client service with upload calls under the namespace "Upload.ClientService".
 * Each method passes its own reflected method info and its arguments, in declared order, to the
 * inherited Get and has no logic of its own.
 */
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;
using System.Reflection;

namespace PluginCore.Upload.RPC.ClientServices
{
    class UploadClientService : BaseClientService
    {
        public override string ClientServiceNamespace
        {
            get
            {
                return "Upload.ClientService";
            }
        }

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            Get(MethodBase.GetCurrentMethod(), exportResult);
        }

        public void SetCancelInProgress()
        {
            Get(MethodBase.GetCurrentMethod());
        }

        public void BlockUploadCancellation()
        {
            Get(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The list is passed on as is, whether null, empty or full.
        /// </summary>
        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            Get(MethodBase.GetCurrentMethod(), updatedFiles);
        }

        public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
        {
            Get(MethodBase.GetCurrentMethod(), fileToUpdate, msg);
        }

        /// <summary>
        /// Both arguments go to Get unchanged; the column id is not checked here.
        /// </summary>
        public void UpdateColumnVisibility(int columnId, bool newVisibility)
        {
            Get(MethodBase.GetCurrentMethod(), columnId, newVisibility);
        }
    }
}
