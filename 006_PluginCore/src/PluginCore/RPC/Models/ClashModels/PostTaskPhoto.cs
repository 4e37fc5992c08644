/*
 * Describes one photo attachment: its bytes, extension, file name and metadata pairs, plus
 * optional upload and revision identifiers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels
{
    [ComVisible(false)]
    public class PostTaskPhoto
    {
        int commentRevisionAttachmentID;

        public List<KeyValueShared> Metadata;
        public byte[] Data;
        public string Extension;

        /// <summary>
        /// Nullable and marked to emit defaults, so an unset upload identifier is written as null
        /// rather than omitted.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        public int? UploadID;

        public int? AreaFileRevisionID;
        public string FileName;
        public int CommentRevisionAttachmentID { get => commentRevisionAttachmentID; set => commentRevisionAttachmentID = value; }

        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid;
    }
}
