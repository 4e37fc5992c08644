/*
 * Describes a file attached to a description as it is exposed remotely. It holds a name, an
 * absolute URL, a relative URL, a thumbnail URL and storage identifiers. Every member is a plain
 * get/set pair with no validation.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class RemoteDescriptionFile
    {
        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// This and the relative URL below are independent strings. Neither is derived from the
        /// other, so the two can disagree unless whoever fills the object keeps them in step.
        /// </summary>
        private string fileUrl;

        public string FileUrl
        {
            get { return fileUrl; }
            set { fileUrl = value; }
        }

        private string relativeFileUrl;

        public string RelativeFileUrl
        {
            get { return relativeFileUrl; }
            set { relativeFileUrl = value; }
        }

        /// <summary>
        /// This is nullable, so null marks a file without an upload record rather than an ID of 0.
        /// </summary>
        private int? uploadID;

        public int? UploadID
        {
            get { return uploadID; }
            set { uploadID = value; }
        }

        private string s3FileID;

        public string S3FileID
        {
            get { return s3FileID; }
            set { s3FileID = value; }
        }

        private string thumbnailUrl;

        public string ThumbnailUrl
        {
            get { return thumbnailUrl; }
            set { thumbnailUrl = value; }
        }

        /// <summary>
        /// This is the only member here marked optional for serialization, even though the upload
        /// ID above is nullable too. It is null when the file is not bound to a property
        /// description field.
        /// </summary>
        private int? propertyDescriptionFieldID;

        [DataMember(IsRequired = false)]
        public int? PropertyDescriptionFieldID
        {
            get { return propertyDescriptionFieldID; }
            set { propertyDescriptionFieldID = value; }
        }
    }
}
