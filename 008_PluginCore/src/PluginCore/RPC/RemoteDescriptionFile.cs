using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is used to represent a description file
    /// </summary>
    [ComVisible(false)]
    public class RemoteDescriptionFile
    {
        /// <summary>
        /// The FileUrl property is stored in _absoulteFileUrl and S3FileID in _fileId; the property
        /// names are what callers see.
        /// </summary>
        string _fileName;
        string _absoulteFileUrl;
        string _relativeFileUrl;
        int? _uploadId;
        string _fileId;
        string _thumbnailUrl;
        int? _propertyDescriptionFieldID;

        /// <summary>
        /// This passes the name of the file
        /// </summary>
        public string FileName { get { return _fileName; } set { _fileName = value; } }
        /// <summary>
        /// This passes the location of the file
        /// </summary>
        public string FileUrl { get { return _absoulteFileUrl; } set { _absoulteFileUrl = value; } }
        /// <summary>
        /// This passes the relative url of the file
        /// </summary>
        public string RelativeFileUrl { get { return _relativeFileUrl; } set { _relativeFileUrl = value; } }
        /// <summary>
        /// UploadID and PropertyDescriptionFieldID are nullable, so an unset value reads null
        /// rather than zero.
        /// </summary>
        public int? UploadID { get { return _uploadId; } set { _uploadId = value; } }
        /// <summary>
        /// S3FileID is a string, unlike the integer UploadID, so the two are not interchangeable.
        /// </summary>
        public string S3FileID { get { return _fileId; } set { _fileId = value; } }
        /// <summary>
        /// URL of the thumbnail
        /// </summary>
        public string ThumbnailUrl { get { return _thumbnailUrl; } set { _thumbnailUrl = value; } }
        /// <summary>
        /// PropertyDescriptionFieldID is optional and stays null when it is not sent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? PropertyDescriptionFieldID { get { return _propertyDescriptionFieldID; } set { _propertyDescriptionFieldID = value; } }
    }
}
