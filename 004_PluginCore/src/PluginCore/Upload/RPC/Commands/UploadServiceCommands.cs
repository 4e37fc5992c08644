/*
 * Exposes upload and export operations of an ExportView to the web view through RPC. Nearly every
 * member is a one-line forward to the host. Building model and discipline calls go through
 * services that the host hands out on each call. LogToPluginLog is the one member with logic of
 * its own: it writes messages from the web view into the plugin log.
 */
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class UploadServiceCommands : AbstractServiceCommand, IFileExporter
    {
        private readonly ExportView _host;


        /// <summary>
        /// The same host goes to the base class and is also kept here for the forwarding members.
        /// </summary>
        internal UploadServiceCommands(ExportView host)
            : base(host) => _host = host;

        public override string CommandsNamespace => "UploadServiceCommands";

        public string ChangeIFCConfiguration() => _host.ChangeIFCConfiguration();

        public bool CustomWindow(string windowName) => _host.CustomWindow(windowName);

        /// <summary>
        /// The model service is fetched from the host on each call, not cached.
        /// </summary>
        public BuildingModel GetSelectedBuildingModel() => _host.GetModelService().GetSelectedBuildingModel();

        public PluginWeb_UploadComponentInfo GetUploadComponentInfo() =>
            _host.GetUploadComponentInfo();

        public PluginWeb_FilePreview GetPreviewData(string guid) =>
            _host.GetPreviewData(guid);

        public void ExportFiles(List<string> fileIdsToExport, string logMessage) =>
            _host.ExportFiles(fileIdsToExport, logMessage);

        public void CancelExport() => _host.CancelExport();

        public List<string> GetDisciplinesList() => _host.GetDisciplineService().GetDisciplinesList();

        public string GetDisciplineValue(string viewId, string disciplineKey) =>
            _host.GetDisciplineService().GetDisciplineValue(viewId, disciplineKey);

        /// <summary>
        /// Returns silently when no logger instance exists, so a call from the web view never fails
        /// for lack of logging.
        /// </summary>
        public void LogToPluginLog(string message, bool reportToServerAsError)
        {
            var logger = AppLogging.GetInstance();
            if (logger == null)
            {
                return;
            }

            // The prefix marks the entry as coming from the web view rather than from plugin code.
            var pluginMessage = "From WebView: " + message;
            logger.LogMessage(pluginMessage, null, reportToServerAsError, true);
        }

        public List<PluginWeb_Folder> GetFolders() => _host.GetFolders();

        /// <summary>
        /// newValue is typed as object, so any value is passed on to the host, and the host decides
        /// how to apply it to each listed file.
        /// </summary>
        public bool ChangePropertyValueForFiles(
            List<string> affectedFilesIds,
            int propertyMasterId,
            object newValue
        ) =>
            _host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue);

        public void CheckPropertyOnModel(PluginWeb_File modelFile) =>
            _host.CheckPropertyOnModel(modelFile);
    }
}
