/*
 * Describes one photo attachment: its raw bytes, extension, file name, string metadata pairs and
 * several optional ids.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC.Models.ClashModels
{
	[ComVisible(false)]
	public class PostTaskPhoto
	{
		private int commentRevisionAttachmentId;

		public List<KeyValueShared> Metadata;

		public byte[] Data;

		public string Extension;

		/// <summary>
		/// Nullable and marked optional, so null means no upload id.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? UploadID;

		/// <summary>
		/// Only this member wraps a private field; the rest are public fields.
		/// </summary>
		public int CommentRevisionAttachmentID
		{
			get
			{
				return commentRevisionAttachmentId;
			}
			set
			{
				commentRevisionAttachmentId = value;
			}
		}

		public int? AreaFileRevisionID;

		public string FileName;

		[DataMember(IsRequired = false)]
		public string BinaryStoreGuid;
	}
}
