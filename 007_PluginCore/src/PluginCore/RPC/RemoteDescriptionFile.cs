/*
 * Describes a file held remotely: its name, absolute and relative URLs, thumbnail URL, upload ID,
 * S3FileID and an optional description field ID. The fields are plain strings and nullable ints
 * with no validation between them.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class RemoteDescriptionFile
    {
        //--> Properties
        private string _fileName;
        private string _fileUrl;
        private string _relativeFileUrl;
        /// <summary>
        /// This is nullable, so an unset upload stays null rather than 0.
        /// </summary>
        private int? _uploadId;
        private string _s3FileId;
        private string _thumbnailUrl;
        private int? _propertyDescriptionFieldId;

        public string FileName { get { return _fileName; } set { _fileName = value; } }
        public string FileUrl { get { return _fileUrl; } set { _fileUrl = value; } }
        /// <summary>
        /// This is stored independently of FileUrl; nothing here derives one URL from the other.
        /// </summary>
        public string RelativeFileUrl { get { return _relativeFileUrl; } set { _relativeFileUrl = value; } }
        public int? UploadID { get { return _uploadId; } set { _uploadId = value; } }
        public string S3FileID { get { return _s3FileId; } set { _s3FileId = value; } }
        public string ThumbnailUrl { get { return _thumbnailUrl; } set { _thumbnailUrl = value; } }
        [DataMember(IsRequired = false)]
        public int? PropertyDescriptionFieldID { get { return _propertyDescriptionFieldId; } set { _propertyDescriptionFieldId = value; } }
        //<-- Properties
    }
}
