using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace PluginCore.RPC.Models.ClashModels
{
    /// <summary>
    /// One photo attached to a clash comment, carried as raw bytes.
    /// </summary>
    [ComVisible(false)]
    public class PostTaskPhoto
    {        
        /// <summary>
        /// Api's CommentRevisionAttachmentID
        /// </summary>
        public int CommentRevisionAttachmentID { get; set; }
        /// <summary>
        /// Attachment Metadata
        /// </summary>
        public List<KeyValueShared> Metadata;
        /// <summary>
        /// base64
        /// </summary>
        public byte[] Data;
        /// <summary>
        /// filename extension ->  [".jpg"]
        /// </summary>
        public string Extension;
        /// <summary>
        /// Nullable, so null marks a photo not yet uploaded.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? UploadID;
        /// <summary>
        /// Nullable like UploadID; null means no revision is linked.
        /// </summary>
        public int? AreaFileRevisionID;
        /// <summary>
        /// Attachment filename -> ["01.jpg"]
        /// </summary>
        public string FileName;
        /// <summary>
        /// Marked optional for serialization; may be null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid;
    }
}
