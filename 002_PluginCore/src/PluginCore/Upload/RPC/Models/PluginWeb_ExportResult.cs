/*
 * Carries the outcome of an export back to the caller. Each of the three factory methods fills all
 * five fields: Success sets SUCCESS with an empty message, Failed takes any status and message,
 * and Started keeps only the given status and leaves every other field empty or false.
 */
namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_ExportResult
    {
        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;
        public string FileID;
        public bool ProcessingFile;

        /// <summary>
        /// The defaults leave the file id empty and mark no file as processing.
        /// </summary>
        public static PluginWeb_ExportResult Success(string warningsRooms, bool processingFile = false, string fileID = "")
        {
            var data = new PluginWeb_ExportResult();
            data.FileID = fileID;
            data.ProcessingFile = processingFile;
            data.Status = ExportStatus.SUCCESS;
            data.Message = string.Empty;
            data.WarningsRooms = warningsRooms;
            return data;
        }

        /// <summary>
        /// The status is taken as given, so nothing stops a caller from passing SUCCESS here.
        /// </summary>
        public static PluginWeb_ExportResult Failed(ExportStatus status, string message, string warningsRooms, bool processingFile = false, string fileID = "")
        {
            var data = new PluginWeb_ExportResult();
            data.FileID = fileID;
            data.ProcessingFile = processingFile;
            data.Status = status;
            data.Message = message;
            data.WarningsRooms = warningsRooms;
            return data;
        }

        /// <summary>
        /// The status is supplied by the caller rather than fixed, and no warnings or file id are
        /// recorded at this stage.
        /// </summary>
        public static PluginWeb_ExportResult Started(ExportStatus status)
        {
            var data = new PluginWeb_ExportResult();
            data.FileID = string.Empty;
            data.ProcessingFile = false;
            data.Status = status;
            data.Message = string.Empty;
            data.WarningsRooms = string.Empty;
            return data;
        }
    }
}
