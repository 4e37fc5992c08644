using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type that wraps the parameters of a task photo upload.
    /// </summary>
    [ComVisible(false)]
    public class PostTaskPhoto
    {
        /// <summary>
        /// Get or Set the name-value pair metadata information.
        /// </summary>
        public List<KeyValueShared> Metadata
        {
            // Not initialised here, so it stays null unless the caller assigns a list.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the byte array data.
        /// </summary>
        public byte[] Data
        {
            // Carries the full photo bytes in one array, with no size limit or null check on this
            // type.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the CommentRevisionAttachmentID parameter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int CommentRevisionAttachmentID
        {
            // Optional on the wire but a non-nullable int, so an absent value reads as 0, not
            // null.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the file extension.
        /// </summary>
        public string Extension
        {
            get;
            set;
        }

        /// <summary>
        /// Get or Set the UploadID parameter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public Nullable<Int32> UploadID
        {
            // Nullable unlike CommentRevisionAttachmentID, so "not set" stays distinct from 0.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the AreaFileRevisionID parameter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public Nullable<Int32> AreaFileRevisionID
        {
            // Also nullable; absent on the wire leaves it null.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the FileName of the Image.
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Get or Set the StoredFileGuid.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string BinaryStoreGuid
        {
            // Optional for serialization; a missing value deserializes as null.
            get;
            set;
        }
    }
}
