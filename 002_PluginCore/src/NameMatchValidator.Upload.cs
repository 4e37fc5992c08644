using System;

/// <summary>
/// The archive uploader that TimedSession times and UploadExporter calls (its base SessionTimer and
/// the DeliveryService that raises LoginFailedException are this class under other names): the
/// refused request that IsHandledError reports, and the upload of one archive through the upload
/// requests of FileUploadClient.
/// </summary>
public partial class NameMatchValidator
{
    public NameMatchValidator(string serverUrl) : base(serverUrl)
    {
    }

    /// <summary>
    /// Registers the archive under its storage id with its hash, then sends its bytes, typed by the
    /// archive's file name.
    /// </summary>
    public void UploadArchive(byte[] data, string fileName, string payloadGuid, string hash)
    {
        SendMetadata(payloadGuid, hash);
        SendBytes(data, hash, payloadGuid, System.Web.MimeMapping.GetMimeMapping(fileName));
    }

    public sealed class UploadException : Exception
    {
        public UploadException(string message) : base(message)
        {
        }
    }
}
