using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC.Models.ClashModels
{
    /// <summary>
    /// Photo attached to a clash; the server answers with CommentRevisionAttachmentID or
    /// AreaFileRevisionID depending on whether UploadID was sent.
    /// </summary>
    [ComVisible(false)]
    public class PostTaskPhoto
    {

        private int _commentRevisionAttachmentID;
        public List<KeyValueShared> Metadata;
        public byte[] Data;
        public string Extension;

        /// <summary>
        /// Represents filehandle of the Revision attachment
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? UploadID;

        /// <summary>
        /// This is a destination workaround to not be able to to UploadTaskFile
        /// Non-nullable insted of nullable
        /// 
        /// Response when UploadID is not specified
        /// </summary>
        public int CommentRevisionAttachmentID { get { return _commentRevisionAttachmentID; } set { _commentRevisionAttachmentID = value; } }

        /// <summary>
        /// This is a destination workaround to not be able to to UploadTaskFile
        /// Nullable instead on non-nullable
        /// 
        /// This is the Id in dtAreaFileRevisions to add all metadata to original photo
        /// Response when UploadID is specified
        /// </summary>
        public int? AreaFileRevisionID;
        /// <summary>
        /// Stored as given; Extension is held separately, so the two are not checked against each
        /// other.
        /// </summary>
        public string FileName;
        
        /// <summary>
        /// If used, allows photo to be saved as a large field. Prevents large photo error while upload
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid;
    }
}
