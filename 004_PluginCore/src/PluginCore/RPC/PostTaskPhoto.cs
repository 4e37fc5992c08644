/*
 * Carries one task photo across the RPC boundary as a property bag. It holds the raw bytes, an
 * extension, a file name, metadata pairs and several optional identifiers. No accessor validates
 * or copies its input.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PostTaskPhoto
    {
        private List<KeyValueShared> metadata;

        public List<KeyValueShared> Metadata
        {
            get { return metadata; }
            set { metadata = value; }
        }

        private byte[] data;

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// This is a plain int, so an unset value reads as 0 rather than null. Its optional
        /// DataMember marking therefore cannot tell "absent" from 0 once the object is built.
        /// </summary>
        private int commentRevisionAttachmentID;

        [DataMember(IsRequired = false)]
        public int CommentRevisionAttachmentID
        {
            get { return commentRevisionAttachmentID; }
            set { commentRevisionAttachmentID = value; }
        }

        private string extension;

        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// This is nullable, unlike the attachment ID above, so null means "no upload" and stays
        /// distinct from an ID of 0.
        /// </summary>
        private int? uploadID;

        [DataMember(IsRequired = false)]
        public int? UploadID
        {
            get { return uploadID; }
            set { uploadID = value; }
        }

        /// <summary>
        /// This is also nullable. It is left null when the photo is not tied to an area file
        /// revision.
        /// </summary>
        private int? areaFileRevisionID;

        [DataMember(IsRequired = false)]
        public int? AreaFileRevisionID
        {
            get { return areaFileRevisionID; }
            set { areaFileRevisionID = value; }
        }


        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// This is optional for serialization like the IDs above. A null and an empty string are
        /// stored as given, with nothing to normalise them.
        /// </summary>
        private string binaryStoreGuid;

        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid
        {
            get { return binaryStoreGuid; }
            set { binaryStoreGuid = value; }
        }
    }
}
