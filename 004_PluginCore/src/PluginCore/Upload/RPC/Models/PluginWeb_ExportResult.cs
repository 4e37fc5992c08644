/*
 * Carries the outcome of an export to the web view as public fields. Three factories cover the
 * usual cases, and each one fills every field. Success uses the Success status with an empty
 * message, Failed takes the status and message from the caller, and Started leaves all text empty.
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
        /// fileID defaults to an empty string and processingFile to false, so callers can pass only
        /// the room warnings.
        /// </summary>
        public static PluginWeb_ExportResult Success(
            string warningsRooms,
            bool processingFile = false,
            string fileID = ""
        ) =>
            new PluginWeb_ExportResult
            {
                Status = ExportStatus.Success,
                Message = string.Empty,
                WarningsRooms = warningsRooms,
                FileID = fileID,
                ProcessingFile = processingFile
            };

        public static PluginWeb_ExportResult Failed(
            ExportStatus status,
            string message,
            string warningsRooms,
            bool processingFile = false,
            string fileID = ""
        ) =>
            new PluginWeb_ExportResult
            {
                Status = status,
                Message = message,
                WarningsRooms = warningsRooms,
                FileID = fileID,
                ProcessingFile = processingFile
            };

        /// <summary>
        /// The status comes from the caller rather than being fixed. Message, room warnings and
        /// file id are set to empty strings, not null.
        /// </summary>
        public static PluginWeb_ExportResult Started(ExportStatus status) =>
            new PluginWeb_ExportResult
            {
                Status = status,
                WarningsRooms = string.Empty,
                Message = string.Empty,
                FileID = string.Empty,
                ProcessingFile = false
            };
    }
}
