/*
 * Exposes upload operations to the web side as RPC commands, and nearly every command forwards to
 * an UploadControllerBase that is also passed to the base class. The commands cover previews,
 * exporting or cancelling, folder listing, bulk property changes on files, discipline lookups
 * through the host context, and relaying web log messages into the plugin's error logger. Most
 * calls return the host's result unchanged.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    internal class UploadServiceCommands : AbstractServiceCommand, IUploadCommands
    {
        private readonly UploadControllerBase _host;

        internal UploadServiceCommands(UploadControllerBase host) : base(host)
        {
            _host = host;
        }

        public override string CommandsNamespace { get { return "PluginCore.Upload.Commands.Upload"; } }


        public string ChangeIFCConfiguration()
        {
            // Despite the command name, this only returns the host's layout id and changes nothing
            // itself.
            return _host.GetLayoutId();
        }

        public bool CustomWindow(string windowName)
        {
            return _host.RunNamedTask(windowName);
        }

        public BuildingModel GetSelectedBuildingModel()
        {
            return _host.GetState().GetBuildingModel();
        }

        public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
        {
            return _host.BuildComponentInfo();
        }

        public PluginWeb_FilePreview GetPreviewData(string guid)
        {
            return _host.GetFilePreview(guid);
        }

        public void ExportFiles(List<string> fileIdsToExport, string logMessage)
        {
            // The file ids and the log message are passed to the host as the selection to commit.
            _host.CommitFileSelection(fileIdsToExport, logMessage);
        }

        public void CancelExport()
        {
            _host.CancelUpload();
        }

        public List<string> GetDisciplinesList()
        {
            return _host.GetHostContext().GetNames();
        }

        public string GetDisciplineValue(string viewId, string disciplineKey)
        {
            // Both the discipline names above and this lookup go through the host context rather
            // than the host itself.
            return _host.GetHostContext().TryResolve(viewId, disciplineKey);
        }

        public void LogToPluginLog(string message, bool reportToServerAsError)
        {
            var log = ErrorLogger.GetInstance();
            // With no logger instance the message is dropped silently, not raised as an error.
            if (log == null)
                return;

            // The "WEB:" prefix sets these entries apart in the log, and the caller decides
            // whether each one is reported to the server as an error.
            log.Log("WEB:" + message, null, reportToServerAsError, true);
        }

        public List<PluginWeb_Folder> GetFolders()
        {
            return _host.LoadFolders();
        }

        public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, int propertyMasterId, object newValue)
        {
            // Because newValue is typed as object, any value type reaches the host, and the host's
            // bool is returned as the outcome.
            return _host.ProcessFiles(affectedFilesIds, propertyMasterId, newValue);
        }

        public void CheckPropertyOnModel(PluginWeb_File modelFile)
        {
            _host.OnFileSelected(modelFile);
        }
    }
}
