using System.Collections.Generic;

using PluginCore.RPC;
using PluginCore.RPC.Utils;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using PluginCore.Upload.Util.Logging;

#pragma warning disable CS1591

namespace PluginCore.Upload.RPC.Commands;
  
	/// <summary>
	/// For implementing commands in the JavaScript to C# side.
	/// </summary>
class UploadServiceCommands : AbstractServiceCommand, IUploadServiceCommands
{
  /// <inheritdoc />
  public override string CommandsNamespace => UploadServiceHost.Namespace;

  // Private backing field to store the underlying host that is need with the current request.
  private readonly UploadServiceHost _host;   
	
	/// <summary>
	/// The host goes to the base class and is also kept here for the upload-specific calls.
	/// </summary>
	internal UploadServiceCommands(UploadServiceHost host) : base(host) => _host = host;
	
	public string ChangeIFCConfiguration() => _host.UploadChangeIfcConfiguration();

	public bool CustomWindow(string windowName) => _host.ExecuteCustomWindow(windowName);

	public BuildingModel GetSelectedBuildingModel() => _host.GetSelectionManager().GetBuildingModel();

	public PluginWeb_UploadComponentInfo GetUploadComponentInfo() => _host.GetUploadComponentInfo();

	public PluginWeb_FilePreview GetPreviewData(string guid) => _host.GetPreviewData(guid);

	/// <summary>
	/// The log message is passed on with the file ids; cancelling goes through CancelExport.
	/// </summary>
	public void ExportFiles(List<string> fileIdsToExport, string logMessage) => _host.ExportSelectedFiles(fileIdsToExport, logMessage);

	public void CancelExport() => _host.CancelSaving();

	public List<string> GetDisciplinesList() => _host.GetPluginService().GetDisciplinesList();

	public string GetDisciplineValue(string viewId, string disciplineKey) => _host.GetPluginService().GetDisciplineValue(viewId, disciplineKey);

	public void LogToPluginLog(string message, bool reportToServerAsError)
	{
		// The logger may not exist yet, in which case the message is silently dropped.
		var logger = PluginLogger.Instance;
		if (logger == null)
			return;
		
		// Prefixed with the upload key so these entries can be told apart in the shared plugin
		// log.
		var fullMessage = $"[{PluginCodeUploadConstants.UploadKey}] {message}";
		// Always logged at error level; the flag only decides whether the server is also told of
		// it as an error.
		logger.Error(fullMessage, null, reportToServerAsError, submitToLogProvider:true);
	}

  /// <inheritdoc cref="UploadServiceHost.GetProjectFolders"/>
  public List<PluginWeb_Folder> GetFolders() => _host.GetProjectFolders();

  /// <summary>
  /// The value is an untyped object, so the host must handle whatever type the page sends for that
  /// property.
  /// </summary>
  public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, int propertyMasterId, object newValue) =>
    _host.ChangePropertyValue(affectedFilesIds, propertyMasterId, newValue);

  /// <inheritdoc cref="UploadServiceHost.CheckPropertyOnModel"/>
  public void CheckPropertyOnModel(PluginWeb_File modelFile) => _host.CheckPropertyOnModel(modelFile);
}
