/*
 * Reports the outcome of an export step to the web layer. The three static factories set every
 * field. Success fixes Status to ExportStatus.Success with an empty Message. Failed stores the
 * caller's status and message. Started stores the status and blanks all strings.
 */
using System;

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
        /// The file ID defaults to an empty string, so FileID is null only if a caller explicitly
        /// passes null.
        /// </summary>
        public static PluginWeb_ExportResult Success(string warningsRooms, bool processingFile = false, string fileID = "")
        {
            return new PluginWeb_ExportResult()
            {
                Status = ExportStatus.Success,
                Message = string.Empty,
                WarningsRooms = warningsRooms,
                FileID = fileID,
                ProcessingFile = processingFile
            };
        }

        /// <summary>
        /// The status is stored as given, so the Success value passed here yields a result that
        /// carries a message.
        /// </summary>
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
        /// WarningsRooms, Message and FileID are set to empty strings rather than left null, so
        /// readers can use them without null checks.
        /// </summary>
        public static PluginWeb_ExportResult Started(ExportStatus status)
        {
            return new PluginWeb_ExportResult()
            {
                Status = status,
                WarningsRooms = String.Empty,
                Message = String.Empty,
                FileID = String.Empty,
                ProcessingFile = false
            };
        }
    }
}
