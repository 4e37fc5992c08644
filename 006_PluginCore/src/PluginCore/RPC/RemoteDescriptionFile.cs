/*
 * Describes one file by name, absolute URL, relative URL and thumbnail URL, plus an S3FileID
 * string and two nullable integer IDs. Every property passes straight through to its field, so
 * URLs are stored without parsing and without any check that FileUrl and RelativeFileUrl agree.
 * Only PropertyDescriptionFieldID carries DataMember(IsRequired=false); UploadID is also nullable
 * but has no such marking.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class RemoteDescriptionFile
    {
        private string fileName;

        private string fileUrl;

        /// <summary>
        /// Stored independently of FileUrl. Nothing derives one from the other, so the caller must
        /// set both when both are needed.
        /// </summary>
        private string relativeFileUrl;

        /// <summary>
        /// Nullable, so null rather than 0 signals that no value was assigned.
        /// </summary>
        private int? uploadID;

        private string s3FileID;

        private string thumbnailUrl;

        private int? propertyDescriptionFieldID;

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public string FileUrl
        {
            get
            {
                return fileUrl;
            }
            set
            {
                fileUrl = value;
            }
        }

        public string RelativeFileUrl
        {
            get
            {
                return relativeFileUrl;
            }
            set
            {
                relativeFileUrl = value;
            }
        }

        public int? UploadID
        {
            get
            {
                return uploadID;
            }
            set
            {
                uploadID = value;
            }
        }

        public string S3FileID
        {
            get
            {
                return s3FileID;
            }
            set
            {
                s3FileID = value;
            }
        }

        public string ThumbnailUrl
        {
            get
            {
                return thumbnailUrl;
            }
            set
            {
                thumbnailUrl = value;
            }
        }

        [DataMember(IsRequired=false)]
        public int? PropertyDescriptionFieldID
        {
            get
            {
                return propertyDescriptionFieldID;
            }
            set
            {
                propertyDescriptionFieldID = value;
            }
        }
    }
}
