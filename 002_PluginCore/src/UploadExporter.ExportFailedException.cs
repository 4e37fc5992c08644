using System;

internal abstract partial class UploadExporter
{
    /// <summary>
    /// An export step failed; ExecuteUpload turns it into a failed result carrying its message.
    /// </summary>
    public sealed class ExportFailedException : Exception
    {
        public ExportFailedException(string message) : base(message)
        {
        }
    }
}
