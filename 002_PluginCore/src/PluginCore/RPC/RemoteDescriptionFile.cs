using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type that records a file with its URL and upload ID.
    /// </summary>
    [ComVisible(false)]
    public class RemoteDescriptionFile
    {
        /// <summary>
        /// FileName
        /// </summary>
        public String FileName
        {
            // Each member is an independent setting; nothing here checks that the URLs or ids
            // agree with one another.
            get;
            set;
        }

        /// <summary>
        /// FileUrl
        /// </summary>
        public String FileUrl
        {
            get;
            set;
        }
        
        /// <summary>
        /// Relative FileURL
        /// </summary>
        public String RelativeFileUrl
        {
            get;
            set;
        }

        /// <summary>
        /// UploadId
        /// </summary>
        public Int32? UploadID
        {
            // Nullable, so a file with no upload id is told apart from id 0.
            get;
            set;
        }
        
        /// <summary>
        /// S3FileId
        /// </summary>
        public String S3FileID
        {
            // A string id, kept apart from the numeric UploadID; either may be null.
            get;
            set;
        }

        /// <summary>
        /// ThumbnailUrl 
        /// </summary>
        public String ThumbnailUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the fields id.
        /// </summary>
        /// <value>The fields id.</value>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public Int32? PropertyDescriptionFieldID
        {
            // Optional for serialization and nullable, so a missing field id stays null.
            get;
            set;
        }
    }
}
