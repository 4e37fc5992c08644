/*
 * Publishes upload operations under the "UploadService" command namespace. Each operation forwards
 * to the PluginContext passed in, which is also handed to the base class. Discipline queries go
 * through the context's discipline manager, and the selected model comes from its model selection.
 * LogToPluginLog is the exception: it writes to the current Logger instead of the context.
 */
using System;
using System.Collections.Generic;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands;

internal class UploadServiceCommands : AbstractServiceCommand, IFileExporter
{
	private readonly PluginContext _host;

	public override string CommandsNamespace => "UploadService";

	internal UploadServiceCommands(PluginContext host)
		: base(host)
	{
		_host = host;
	}

	public string ChangeIFCConfiguration()
	{
		return _host.OpenIFCManager();
	}

	public bool CustomWindow(string windowName)
	{
		return _host.OpenCustomWindow(windowName);
	}

	public BuildingModel GetSelectedBuildingModel()
	{
		return _host.GetModelSelection().GetSelectedModel();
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
		_host.Export(fileIdsToExport, logMessage);
	}

	public void CancelExport()
	{
		_host.CancelExport();
	}

	public List<string> GetDisciplinesList()
	{
		return _host.GetDisciplineManager().GetNewDisciplines();
	}

	public string GetDisciplineValue(string viewId, string disciplineKey)
	{
		return _host.GetDisciplineManager().GetDisciplineValue(viewId, disciplineKey);
	}

	/// <summary>
	/// Does nothing when no current Logger exists. Otherwise it adds a "[Client] " prefix, so
	/// "upload failed" becomes "[Client] upload failed". The message is tracked with no exception
	/// and with reportOnce set, and the caller chooses whether it is reported to the server as an
	/// error.
	/// </summary>
	public void LogToPluginLog(string message, bool reportToServerAsError)
	{
		Logger currentInstance = Logger.GetCurrentInstance();
		if (!(currentInstance == null))
		{
			string text = "[Client] ";
			string text2 = message;
			string text3 = text + text2;
			Exception ex = null;
			bool reportAsError = reportToServerAsError;
			currentInstance.TrackError(text3, ex, reportAsError, reportOnce: true);
		}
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
}
