/*
 * Exposes upload and export operations to the web page under the "UploadExport" command namespace,
 * forwarding each IFileExporter call to the IUploadHost given at construction. Some calls reach
 * through the host to a helper fetched on each call: the latest document context for the selected
 * building model, and the room data provider for discipline lists and values. Logging goes to the
 * shared Logger service instead of the host.
 */
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;

namespace PluginCore.Upload.RPC.Commands
{
	/// <summary>
	/// RPC commands that expose the upload host methods
	/// to the plugin website through the IFileExporter interface.
	/// </summary>
	internal class UploadServiceCommands : AbstractServiceCommand, IFileExporter
	{
		private readonly IUploadHost _host;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="host">The upload host that provides the Revit contexts.</param>
		internal UploadServiceCommands(IUploadHost host)
			: base((PluginService)host)
		{
			// The base constructor call casts host to PluginService, so a host of any other type
			// throws InvalidCastException before this field is set.
			this._host = host;
		}

		public override string CommandsNamespace
		{
			get
			{
				return "UploadExport";
			}
		}

		#region IFileExporter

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
			// Fetches the latest document context on every call, so the result follows whichever
			// document is current rather than one fixed at construction.
			return _host.GetLatestDocumentContext().GetSelectedBuildingModel();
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

		public List<string> GetDisciplinesList()
		{
			return _host.GetRoomDataProvider().GetDisciplinesList();
		}

		public string GetDisciplineValue(string viewId, string disciplineKey)
		{
			return _host.GetRoomDataProvider().GetDisciplineValue(viewId, disciplineKey);
		}

		public void LogToPluginLog(string message, bool reportToServerAsError)
		{
			Logger logger = Logger.LogService();
			// With no logger service available the message is dropped silently and no error is
			// raised.
			if (logger == null)
				return;

			// Marks messages coming from the web page in the plugin log; for example "failed" is
			// logged as "Web : failed".
			string callerPreamble = "Web : ";
			logger.LogToPluginLog(callerPreamble + message, null, reportToServerAsError, true);
		}

		public List<PluginWeb_Folder> GetFolders()
		{
			return _host.GetFolders();
		}

		public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, int propertyMasterId, object newValue)
		{
			return _host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue);
		}

		public void CheckPropertyOnModel(PluginWeb_File modelFile)
		{
			 _host.CheckPropertyOnModel(modelFile);
		}
		#endregion //IFileExporter
	}
}
