/*
 * Implements the upload RPC commands by passing each request to the UploadPluginBase host, which
 * is also handed to the base command class. Most members return whatever the host returns.
 * Discipline lookups go through the host's session services, and logging goes to the AppLogger
 * singleton instead of the host. ExportFiles sends the chosen file ids to the host, while
 * CancelExport only asks the host to refresh its clients.
 */
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;
using System.Windows;
using PluginCore.Shared.Services;
using PluginCore.Shared.Models;
using PluginCore.Shared;

namespace PluginCore.Upload.RPC.Commands
{
    internal class UploadServiceCommands : AbstractServiceCommand, IUploadServiceCommands
    {
        private readonly UploadPluginBase _host;

        internal UploadServiceCommands(UploadPluginBase host) : base(host)
        {
            _host = host;
        }

        public override string CommandsNamespace => "hostUpload";

        /// <summary>
        /// Returns the host's display name and calls nothing else on the host.
        /// </summary>
        public string ChangeIFCConfiguration()
        {
            return _host.GetDisplayName();
        }

        public bool CustomWindow(string windowName)
        {
            return _host.LaunchCommand(windowName);
        }

        public BuildingModel GetSelectedBuildingModel()
        {
            // Reads the model from the host's upload model on every call; nothing is cached here.
            BuildingModel building = _host.GetUploadModel().GetModel();
            return building;
        }


        public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
        {
            return _host.CreateUploadInfo();
        }

        public PluginWeb_FilePreview GetPreviewData(string guid)
        {
            return _host.BuildFilePreview(guid);
        }

        public void ExportFiles(List<string> fileIdsToExport, string logMessage)
        {
            _host.SaveUploadFiles(fileIdsToExport, logMessage);
        }

        public void CancelExport()
        {
            _host.RefreshClients();
        }

        public List<string> GetDisciplinesList()
        {
            return _host.GetSessionServices().GetNames();
        }

        public string GetDisciplineValue(string viewId, string disciplineKey)
        {
            return _host.GetSessionServices().Resolve(viewId, disciplineKey);
        }

        public void LogToPluginLog(string message, bool reportToServerAsError)
        {
            var logger = AppLogger.GetInstance();

            // With no logger instance the message is dropped and nothing is thrown.
            if (logger == null)
            {
                return;
            }

            // Every message carries this fixed prefix, has no exception attached and is always
            // marked for display to the user; only the server error flag comes from the caller.
            var logMessage = "[Issue Material Tracking Spec] " + message;
            System.Exception exception = null;
            var reportAsError = reportToServerAsError;
            var displayToUser = true;
            logger.Log(logMessage, exception, reportAsError, displayToUser);
        }

        public List<PluginWeb_Folder> GetFolders()
        {
            return _host.LoadFolders();
        }

        public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, int propertyMasterId, object newValue)
        {
            return _host.ProcessFiles(affectedFilesIds, propertyMasterId, newValue);
        }

        public void CheckPropertyOnModel(PluginWeb_File modelFile)
        {
            _host.OnFileSelected(modelFile);
        }
    }
}
