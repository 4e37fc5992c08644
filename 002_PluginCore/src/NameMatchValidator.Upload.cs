/// <summary>
/// The archive uploader that TimedSession times and UploadExporter calls: the upload of one
/// archive through the upload requests of FileUploadClient. A refused request raises the
/// SecondMatchException of IsHandledError.
/// </summary>
public partial class NameMatchValidator
{
    /// <summary>
    /// Registers the archive under its storage id with its hash, then sends its bytes, typed by the
    /// archive's file name.
    /// </summary>
    public void UploadArchive(byte[] data, string fileName, string payloadGuid, string hash)
    {
        SendMetadata(payloadGuid, hash);
        SendBytes(data, hash, payloadGuid, System.Web.MimeMapping.GetMimeMapping(fileName));
    }
}
