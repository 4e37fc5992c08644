/*
 * Carries the outcome of an export step as public fields, built through three static factory
 * methods. Success sets the Success status with an empty message. Failed takes a status and a
 * message chosen by the caller. Started records only a status and clears the other texts. In
 * Success and Failed, the file id defaults to an empty string and ProcessingFile to false unless
 * the caller passes them.
 */
namespace PluginCore.Upload.RPC.Models;

internal class PluginWeb_ExportResult
{
	public ExportStatus Status;

	public string Message;

	public string WarningsRooms;

	public string FileID;

	public bool ProcessingFile;

	public static PluginWeb_ExportResult Success(string warningsRooms, bool processingFile = false, string fileID = "")
	{
		PluginWeb_ExportResult pluginWeb_ExportResult = new PluginWeb_ExportResult();
		pluginWeb_ExportResult.FileID = fileID;
		pluginWeb_ExportResult.ProcessingFile = processingFile;
		pluginWeb_ExportResult.Status = ExportStatus.Success;
		pluginWeb_ExportResult.Message = string.Empty;
		pluginWeb_ExportResult.WarningsRooms = warningsRooms;
		return pluginWeb_ExportResult;
	}

	public static PluginWeb_ExportResult Failed(ExportStatus status, string message, string warningsRooms, bool processingFile = false, string fileID = "")
	{
		PluginWeb_ExportResult pluginWeb_ExportResult = new PluginWeb_ExportResult();
		pluginWeb_ExportResult.FileID = fileID;
		pluginWeb_ExportResult.ProcessingFile = processingFile;
		pluginWeb_ExportResult.Status = status;
		pluginWeb_ExportResult.Message = message;
		pluginWeb_ExportResult.WarningsRooms = warningsRooms;
		return pluginWeb_ExportResult;
	}

	/// <summary>
	/// Unlike Success and Failed, Started takes no warnings or file id and sets both to empty.
	/// </summary>
	public static PluginWeb_ExportResult Started(ExportStatus status)
	{
		PluginWeb_ExportResult pluginWeb_ExportResult = new PluginWeb_ExportResult();
		pluginWeb_ExportResult.ProcessingFile = false;
		pluginWeb_ExportResult.FileID = string.Empty;
		pluginWeb_ExportResult.Status = status;
		pluginWeb_ExportResult.WarningsRooms = string.Empty;
		pluginWeb_ExportResult.Message = string.Empty;
		return pluginWeb_ExportResult;
	}
}
