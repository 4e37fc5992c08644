/*
 * Holds a task photo upload: metadata pairs and raw bytes, plus optional IDs linking it to a
 * comment attachment, an upload and an area file revision, with a file name, extension and
 * binary-store identifier. Each member is a bare get/set pair, so nothing is validated or derived.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PostTaskPhoto
    {
        //--> Request properties
        private List<KeyValueShared> _metadata;
        private byte[] _data;
        public List<KeyValueShared> Metadata { get { return _metadata; } set { _metadata = value; } }
        public byte[] Data { get { return _data; } set { _data = value; } }

        /// <summary>
        /// This is an int, so when not set it stays 0 rather than null, unlike UploadID and
        /// AreaFileRevisionID below.
        /// </summary>
        private int _commentRevisionAttachmentId;
        [DataMember(IsRequired = false)]
        public int CommentRevisionAttachmentID { get { return _commentRevisionAttachmentId; } set { _commentRevisionAttachmentId = value; } }
        public string Extension { get; set; }

        private int? _uploadId;
        private int? _areaFileRevisionId;
        private string _fileName;
        [DataMember(IsRequired = false)]
        public int? UploadID { get { return _uploadId; } set { _uploadId = value; } }
        [DataMember(IsRequired = false)]
        public int? AreaFileRevisionID { get { return _areaFileRevisionId; } set { _areaFileRevisionId = value; } }
        public string FileName { get { return _fileName; } set { _fileName = value; } }


        /// <summary>
        /// The field is named _fileBlobGuid while the property is BinaryStoreGuid; both refer to
        /// the same string.
        /// </summary>
        private string _fileBlobGuid;
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get { return _fileBlobGuid; } set { _fileBlobGuid = value; } }
        //<-- Request properties
    }
}
