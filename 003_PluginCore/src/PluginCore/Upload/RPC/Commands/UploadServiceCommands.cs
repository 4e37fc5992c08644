/*
 * Exposes upload operations of an IUploadHost under the "UploadService" namespace. Most methods
 * forward to the host or to objects it returns, such as its model selection and discipline
 * provider. LogToPluginLog is the exception: it writes through the current AppContext and does not
 * use the host.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class UploadServiceCommands : AbstractServiceCommand, IFileExporter
    {
        private readonly IUploadHost _host;

        /// <summary>
        /// The host is cast to HostBase for the base constructor, so a host that does not derive
        /// from HostBase throws InvalidCastException here.
        /// </summary>
        internal UploadServiceCommands(IUploadHost host) : base((HostBase)host)
        {
            _host = host;
        }
        public override string CommandsNamespace => "UploadService";
        public string ChangeIFCConfiguration()
        {
            return _host.ChangeIfcConfiguration();
        }

        public bool CustomWindow(string windowName)
        {
            return _host.OpenUploadWindow(windowName);
        }

        public BuildingModel GetSelectedBuildingModel()
        {
            // Reaches the building model through the host's model selection object, which is
            // fetched fresh on each call.
            return _host.GetModelSelection().GetSelectedBuildingModel();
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
        /// The discipline provider is requested from the host on every call rather than cached.
        /// </summary>
        public List<string> GetDisciplinesList()
        {
            return _host.GetDisciplineProvider().GetDisciplineNames();
        }

        public string GetDisciplineValue(string viewId, string disciplineKey)
        {
            return _host.GetDisciplineProvider().GetDiscipline(viewId, disciplineKey);
        }

        public void LogToPluginLog(String message, bool reportToServerAsError)
        {
            // No host is involved. The message goes to whatever AppContext is current.
            AppContext context = AppContext.GetCurrent();
            // The null-conditional call skips logging silently when there is no current context.
            // The "[Web] " tag marks entries that arrive through this command in the plugin log.
            context?.LogMessage("[Web] " + message, null, reportToServerAsError, true);
        }

        public List<PluginWeb_Folder> GetFolders()
        {
            return _host.GetFolders();
        }

        /// <summary>
        /// newValue is typed as object, so the host decides how to apply it to the property with
        /// the given master id.
        /// </summary>
        public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, int propertyMasterId, object newValue)
        {
            return _host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue);
        }

        public void CheckPropertyOnModel(PluginWeb_File modelFile)
        {
            _host.FindMissingProperty(modelFile);
        }
    }
}
