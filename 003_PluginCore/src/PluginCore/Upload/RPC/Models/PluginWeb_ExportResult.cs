/*
 * Carries the outcome of an export, with three static factories that fill every field. Success
 * sets the Success status and an empty message. Failed takes a caller-supplied status and message.
 * Started takes a status and clears every string field.
 */
using PluginCore.Shared.Services;

namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_ExportResult
    {
        /// <summary>
        /// Public fields rather than properties, so every caller can write each value directly.
        /// </summary>
        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;
        public string FileID;
        public bool ProcessingFile;
        /// <summary>
        /// processingFile defaults to false and fileID to an empty string when the caller omits
        /// them.
        /// </summary>
        public static PluginWeb_ExportResult Success(string warningsRooms, bool processingFile=false, string fileID="")
        {
            var result=new PluginWeb_ExportResult
            {
                FileID = fileID,
                ProcessingFile = processingFile,
                Status = ExportStatus.Success,
                Message = string.Empty,
                WarningsRooms = warningsRooms
            };
            return result;
        }

        /// <summary>
        /// The status is supplied by the caller rather than fixed, so any ExportStatus value can be
        /// reported as a failure.
        /// </summary>
        public static PluginWeb_ExportResult Failed(ExportStatus status, string message, string warningsRooms, bool processingFile = false, string fileID = "")
        {
            var result = new PluginWeb_ExportResult
            {
                FileID = fileID,
                ProcessingFile = processingFile,
                Status = status,
                Message = message,
                WarningsRooms = warningsRooms
            };
            return result;
        }

        /// <summary>
        /// Unlike the other factories, no file id or warning text is accepted. Both are set to
        /// empty strings.
        /// </summary>
        public static PluginWeb_ExportResult Started(ExportStatus status)
        {
            var result = new PluginWeb_ExportResult
            {
                ProcessingFile = false,
                FileID = string.Empty,
                Status = status,
                WarningsRooms = string.Empty,
                Message = string.Empty
            };
            return result;
        }
    }
}
