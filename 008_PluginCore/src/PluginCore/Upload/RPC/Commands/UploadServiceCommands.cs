/*
 * Forwards upload and export requests under the "UploadService" name to an IUploadHost. Most
 * members return the host's result directly. GetSelectedBuildingModel and the two discipline
 * members go one step further: they ask the host for a data source or estimate-results service on
 * each call and then query that. LogToPluginLog is the only member that bypasses the host, writing
 * through Logger's plugin service instead.
 */
using System.Collections.Generic;
using PluginCore.Shared.Services;
using PluginCore.Shared.Models;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    class UploadServiceCommands : AbstractServiceCommand, IExportService
    {
        public override string CommandsNamespace => "UploadService";

        /// <summary>
        /// The same host goes to the base class and into a typed field, so members here can call
        /// IUploadHost methods without casting.
        /// </summary>
        internal UploadServiceCommands(IUploadHost host) : base(host)
        {
            _host = host;
        }
  
        private readonly IUploadHost _host;

        public string ChangeIFCConfiguration()
        {
            return _host.ChangeIFCConfiguration();
        }

        public bool CustomWindow(string windowName)
        {
            return _host.CustomWindow(windowName);
        }

        public BuildingModel GetSelectedBuildingModel()
        {
            // The data source returned by the host is used immediately without a null check.
            return _host.GetDesignManagerDataSource().GetSelectedBuildingModel();
        }

        public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
        {
            return _host.GetUploadComponentInfo();
        }

        public PluginWeb_FilePreview GetPreviewData(string guid)
        {
            return _host.GetPreviewData(guid);
        }

        public void ExportFiles(List<string> fileIdsToExport, string logMessage)
        {
           _host.ExportFiles(fileIdsToExport, logMessage);
        }

        public void CancelExport()
        {
            _host.CancelExport();
        }

        /// <summary>
        /// The estimate-results service is requested from the host on every call rather than
        /// cached, so a replaced service is picked up on the next call.
        /// </summary>
        public List<string> GetDisciplinesList()
        {
            return _host.GetEstimateResultsService().GetDisciplinesList();
        }

        public string GetDisciplineValue(string viewId, string disciplineKey)
        {
            return _host.GetEstimateResultsService().GetDisciplineValue(viewId, disciplineKey);
        }

        public void LogToPluginLog(string message, bool reportToServerAsError)
        {
            var pluginLog = Logger.FindPluginService();
            // If no plugin log service is found, the message is dropped silently and nothing is
            // reported.
            if (pluginLog == null)
                return;

            // Each message gets a "> " prefix before it is added, which sets it apart from entries
            // written by other paths.
            pluginLog.Add("> " + message, null, reportToServerAsError, true);

        }

        public  List<PluginWeb_Folder> GetFolders()
        {
            return _host.GetFolders();
        }

        #region change / assign property values

        /// <summary>
        /// The new value is typed as object, so it reaches the host without any conversion or type
        /// check here.
        /// </summary>
        public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, int propertyMasterId, object newValue)
        {
            return _host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue);
        }

        #endregion

        public void CheckPropertyOnModel(PluginWeb_File modelFile)
        {
            _host.CheckPropertyOnModel(modelFile);
        }
    }
}
