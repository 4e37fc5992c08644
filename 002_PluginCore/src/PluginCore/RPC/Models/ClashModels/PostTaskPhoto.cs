/*
 * Holds one photo attachment: raw bytes, extension, file name, metadata pairs and several
 * identifiers, with UploadID and BinaryStoreGuid marked optional for data-contract serialization.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace PluginCore.RPC.Models.ClashModels
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PostTaskPhoto
    {
        public PostTaskPhoto()
        {           
        }        

        public List<KeyValueShared> Metadata;
        public byte[] Data;
        public string Extension;

        /// <summary>
        /// Unlike the public fields, this is reached only through CommentRevisionAttachmentID and
        /// defaults to 0.
        /// </summary>
        private int _commentRevisionAttachmentID;

        /// <summary>
        /// Nullable, so omitted data leaves null rather than 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? UploadID;

        public int? AreaFileRevisionID;


        public string FileName;

		[DataMember(IsRequired = false)]
		public string BinaryStoreGuid;

        public int CommentRevisionAttachmentID
        {
            get
            {
                return _commentRevisionAttachmentID;
            }
            set
            {
                _commentRevisionAttachmentID = value;
            }
        }

    }
}
