/*
 * Bundles photo bytes with a metadata list, an extension, a file name and several identifiers, in
 * a plain container whose properties store and return their fields unchanged. Three identifiers
 * and BinaryStoreGuid carry DataMember(IsRequired=false). They show absence differently:
 * CommentRevisionAttachmentID is a plain int and reads 0 when never set, while UploadID and
 * AreaFileRevisionID are nullable and read null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PostTaskPhoto
    {
        private List<KeyValueShared> metadata;

        /// <summary>
        /// The array is kept by reference, so a caller that reuses its buffer after assigning Data
        /// changes what this object holds.
        /// </summary>
        private byte[] data;

        private int commentRevisionAttachmentID;

        private string extension;

        private int? uploadID;

        private int? areaFileRevisionID;

        private string fileName;

        private string binaryStoreGuid;

        public List<KeyValueShared> Metadata
        {
            get
            {
                return metadata;
            }
            set
            {
                metadata = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// This is non-nullable, so 0 cannot be told apart from "never set" by looking at this
        /// property alone.
        /// </summary>
        [DataMember(IsRequired=false)]
        public int CommentRevisionAttachmentID
        {
            get
            {
                return commentRevisionAttachmentID;
            }
            set
            {
                commentRevisionAttachmentID = value;
            }
        }

        public string Extension
        {
            get
            {
                return extension;
            }
            set
            {
                extension = value;
            }
        }

        [DataMember(IsRequired=false)]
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

        [DataMember(IsRequired=false)]
        public int? AreaFileRevisionID
        {
            get
            {
                return areaFileRevisionID;
            }
            set
            {
                areaFileRevisionID = value;
            }
        }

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

        [DataMember(IsRequired=false)]
        public string BinaryStoreGuid
        {
            get
            {
                return binaryStoreGuid;
            }
            set
            {
                binaryStoreGuid = value;
            }
        }
    }
}
