namespace PluginCore.Upload.RPC.Models;

/// <summary>
/// This class is used to return the status of the export process to the web interface.
/// </summary>
class PluginWeb_ExportResult
{
	/// <summary>
	/// Gets or sets the status of the export process.
	/// </summary>
	public ExportStatus Status;

	/// <summary>
	/// Gets or sets the message to be displayed to the user.
	/// </summary>
	public string? Message;

	/// <summary>
	/// Gets or sets the warnings and rooms information.
	/// </summary>
	public string? WarningsRooms;

	/// <summary>
	/// Gets or sets the file ID of the export.
	/// </summary>
	public string? FileID;

	/// <summary>
	/// Gets or sets a value indicating whether the export process is still ongoing.
	/// </summary>
	public bool ProcessingFile;

	/// <summary>
	/// Gets the success result for the export process.
	/// </summary>
	/// <param name="warningsRooms">The warnings and rooms information.</param>
	/// <param name="processingFile">Indicates if the export process is still ongoing.</param>
	/// <param name="fileID">The file ID of the export.</param>
	/// <returns>The PluginWeb_ExportResult class for the result      is successfull.</returns>
	public static PluginWeb_ExportResult Success(string? warningsRooms, bool processingFile = false, string fileID = "")
	{
		// Message is empty, not null, so the page can show it without a null check; OK is the only
		// status set here.
		return new PluginWeb_ExportResult
		{
			Status = ExportStatus.OK,
			Message = string.Empty,
			WarningsRooms = warningsRooms,
			ProcessingFile = processingFile,
			FileID = fileID
		};
	}
	
	/// <summary>
	/// Gets the failed result for the export process.
	/// </summary>
	/// <param name="status">The status of the export process.</param>
	/// <param name="message">The message to be displayed to the user.</param>
	/// <param name="warningsRooms">The warnings and room information.</param>
	/// <param name="processingFile">Indicates if the export process is still ongoing.</param>
	/// <param name="fileID">The file ID of the export.</param>
	/// <returns>The PluginWeb_ExportResult class for the result failed</returns>
	public static PluginWeb_ExportResult Failed(ExportStatus status, string message, string warningsRooms, bool processingFile = false, string fileID = "")
	{
		// The status is taken as given, so a caller could pass OK; Message and WarningsRooms come
		// straight from the caller.
		return new PluginWeb_ExportResult
		{
			Status = status,
			Message = message,
			WarningsRooms = warningsRooms,
			ProcessingFile = processingFile,
			FileID = fileID
		};
	}
	
	/// <summary>
	/// Gets the started result for the export process.
	/// </summary>
	/// <param name="status">The status of the export process.</param>
	/// <returns>PluginWeb_ExportResult class for the result started</returns>
	public static PluginWeb_ExportResult Started(ExportStatus status)
	{
		// Only the status carries information; every string is empty and ProcessingFile is false,
		// even though the export has only started.
		return new PluginWeb_ExportResult
		{
			Status = status,
			Message = string.Empty,
			WarningsRooms = string.Empty,
			ProcessingFile = false,
			FileID = string.Empty
		};
	}
}
