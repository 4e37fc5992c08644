/*
 * Holds one task photo for transfer, with the identifiers that may link it to a comment revision
 * attachment, an upload, an area file revision or a binary store. All state sits in private fields
 * behind pass-through properties and nothing is checked, so which identifiers get filled is
 * decided by whoever builds the object.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class PostTaskPhoto
        {

            private List<KeyValueShared> metadata;

            public List<KeyValueShared> Metadata
            {
                get { return metadata; }
                set { metadata = value; }
            }

            private byte[] data = null;

            public byte[] Data
            {
                get { return data; }
                set { data = value; }
            }

            /// <summary>
            /// Defaults to 0; unlike the nullable IDs below, an unset value reads as 0 rather than
            /// null.
            /// </summary>
            private int commentRevisionAttachmentID = 0;

            [DataMember(IsRequired = false)]
            public int CommentRevisionAttachmentID
            {
                get { return commentRevisionAttachmentID; }
                set { commentRevisionAttachmentID = value; }
            }

            /// <summary>
            /// Extension is stored apart from FileName, and neither is derived from the other here.
            /// </summary>
            private string extension = null;

            public string Extension
            {
                get { return extension; }
                set { extension = value; }
            }

            /// <summary>
            /// Null means no value was given; the DataMember attribute marks it as optional, as it
            /// does for AreaFileRevisionID.
            /// </summary>
            private int? uploadID = null;
            [DataMember(IsRequired = false)]
            public int? UploadID
            {
                get { return uploadID; }
                set { uploadID = value; }
            }

            private int? areaFileRevisionID = null;
            [DataMember(IsRequired = false)]
            public int? AreaFileRevisionID
            {
                get { return areaFileRevisionID; }
                set { areaFileRevisionID = value; }
            }

            private string fileName = null;

            public string FileName
            {
                get { return fileName; }
                set { fileName = value; }
            }

            private string binaryStoreGuid;

            [DataMember(IsRequired = false)]
            public string BinaryStoreGuid
            {
                get { return binaryStoreGuid; }
                set { binaryStoreGuid = value; }
            }
        }
    }
}
