using System;

namespace PluginCore.Upload.RPC.Models
{
	/// <summary>
	/// Summary export result class with static methods that corresponding to different result types
	/// </summary>
	internal class PluginWeb_ExportResult
	{
		/// <summary>
		/// The export status enum specifying what action to take client side
		/// </summary>
		public ExportStatus Status;

		/// <summary>
		/// The message to display on any warnings/errors
		/// </summary>
		public string Message;

		/// <summary>
		/// The String of warnings for missing rooms if there are any
		/// </summary>
		public string WarningsRooms;

		/// <summary>
		/// The file ID that is being exported
		/// </summary>
		public string FileID;

		/// <summary>
		/// True if the exporter is currently running, false if it is not
		/// </summary>
		public bool ProcessingFile;

		/// <summary>
		/// Returns the export result for a successful export
		/// </summary>
		/// <param name="warningsRooms">The warning room string</param>
		/// <param name="processingFile">The value to process the current exporting file as</param>
		/// <param name="fileID">The file id that is being exported</param>
		/// <returns>The export to return to the web</returns>
		public static PluginWeb_ExportResult Success(string warningsRooms, bool processingFile = false, string fileID = "")
		{
			// A success carries SUCCESS with an empty message, so the page shows only the room
			// warnings, if any.
			PluginWeb_ExportResult result = new PluginWeb_ExportResult();
			result.Status = ExportStatus.SUCCESS;
			result.Message = string.Empty;
			result.WarningsRooms = warningsRooms;
			// The default file ID is empty, which stands for no particular file.
			result.FileID = fileID;
			result.ProcessingFile = processingFile;

			return result;
		}

		/// <summary>
		/// Returns the export result for a failure of an export
		/// </summary>
		/// <param name="status">The status code of the export</param>
		/// <param name="message">The message to display</param>
		/// <param name="warningsRooms">The warning room string</param>
		/// <param name="processingFile">The value to process the current exporting file as</param>
		/// <param name="fileID">The file id that is being exported</param>
		/// <returns>The export to return to the web</returns>
		public static PluginWeb_ExportResult Failed(ExportStatus status, string message, string warningsRooms, bool processingFile = false, string fileID = "")
		{
			// Any status may be passed, so Failed is not limited to error statuses; the caller
			// picks what the page should do.
			PluginWeb_ExportResult result = new PluginWeb_ExportResult();
			result.Status = status;
			result.Message = message;
			result.WarningsRooms = warningsRooms;
			result.FileID = fileID;
			result.ProcessingFile = processingFile;

			return result;
		}

		/// <summary>
		/// Returns the export result for a cycle where an export is still running and this should
		/// be ignored
		/// </summary>
		/// <param name="status">The status code of the export</param>
		/// <returns>The export to return to the web</returns>
		public static PluginWeb_ExportResult Started(ExportStatus status)
		{
			PluginWeb_ExportResult result = new PluginWeb_ExportResult();
			// Stays false even while the export is running.
			result.ProcessingFile = false;
			result.FileID = string.Empty;
			result.Status = status;
			result.WarningsRooms = string.Empty;
			result.Message = string.Empty;

			return result;
		}
	}
}
