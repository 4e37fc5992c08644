/*
 * Carries the outcome of an export, with three factory methods that fill every field. Success
 * always has an empty message, Failed carries the caller's status and message, and Started sets
 * only the status.
 */
namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_ExportResult
    {
        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;

        public string FileID;
        public bool ProcessingFile;

        /// <summary>
        /// FileID defaults to an empty string and ProcessingFile to false when the caller omits
        /// them.
        /// </summary>
        public static PluginWeb_ExportResult Success(string warningsRooms, bool processingFile = false, string fileID = "")
        {
            return new PluginWeb_ExportResult()
            {
                Status = ExportStatus.SUCCESS,
                Message = string.Empty,
                WarningsRooms = warningsRooms,

                FileID = fileID,
                ProcessingFile = processingFile
            };
        }

        public static PluginWeb_ExportResult Failed(ExportStatus status, string message, string warningsRooms, bool processingFile = false, string fileID = "")
        {
            return new PluginWeb_ExportResult()
            {
                Status = status,
                Message = message,
                WarningsRooms = warningsRooms,

                FileID = fileID,
                ProcessingFile = processingFile
            };
        }

        /// <summary>
        /// All text fields are empty and ProcessingFile is false; the status is whatever the caller
        /// passes, not fixed to a started value.
        /// </summary>
        public static PluginWeb_ExportResult Started(ExportStatus status)
        {
            return new PluginWeb_ExportResult()
            {
                Status = status,
                Message = string.Empty,
                WarningsRooms = string.Empty,
                FileID = string.Empty,
                ProcessingFile = false
            };
        }

    }
}
