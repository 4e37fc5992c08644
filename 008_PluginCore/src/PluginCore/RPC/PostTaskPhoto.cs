using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is used to post pictures into a comment revision
    /// </summary>
    [ComVisible(false)]
    public class PostTaskPhoto
    {
        /// <summary>
        /// The int fields default to zero and the int? fields to null, so an unset UploadID or
        /// AreaFileRevisionID is sent as absent rather than as zero.
        /// </summary>
        private List<KeyValueShared> _metaData;
        private byte[] _data;
        /// <summary>
        /// CommentRevisionAttachmentID is a plain int, so when it is never set it reads zero, not
        /// null, and zero cannot be told apart from a real ID.
        /// </summary>
        private int _attachmentId;
        private string _extension;
        private int? _uploadID;
        private int? _areaFileRevisionID;
        private string _fileName;
        private string _binaryStoreGuid;

        public List<KeyValueShared> Metadata { get { return _metaData; } set { _metaData = value; } }

        /// <summary>
        /// Image data
        /// </summary>
        public byte[] Data { get { return _data; } set { _data = value; } }

        /// <summary>
        /// This is the RevisionAttachment ID of the Attachment that has been created in the page when the photo was attached. 
        /// </summary>
        [DataMember(IsRequired = false)]
        public int CommentRevisionAttachmentID { get { return _attachmentId; } set { _attachmentId = value; } }
        /// <summary>
        /// The file type of the photo. .png would be an example of an extension
        /// </summary>
        public string Extension { get { return _extension; } set { _extension = value; } }
        /// <summary>
        /// UploadID and AreaFileRevisionID are nullable, unlike CommentRevisionAttachmentID, so
        /// either one may be left unset.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? UploadID { get { return _uploadID; } set { _uploadID = value; } }
        [DataMember(IsRequired = false)]
        public int? AreaFileRevisionID { get { return _areaFileRevisionID; } set { _areaFileRevisionID = value; } }
        /// <summary>
        /// FileName and Extension are kept separately; nothing here checks that they agree.
        /// </summary>
        public string FileName { get { return _fileName; } set { _fileName = value; } }
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get { return _binaryStoreGuid; } set { _binaryStoreGuid = value; } }
    };
}
