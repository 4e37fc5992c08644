/*
 * Describes a photo attached to a task as a mutable data object: bytes, extension, file name and
 * metadata, plus several optional identifiers. No property checks or derives anything; each one
 * only stores or returns its field, and the byte array and list are kept by reference.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PostTaskPhoto
	{
		private List<KeyValueShared> metadata;

		private byte[] data;

		/// <summary>
		/// Non-nullable, so when left unset it reads as 0 rather than null, unlike uploadID and
		/// areaFileRevisionID below.
		/// </summary>
		private int commentRevisionAttachmentID;

		private string extension;

		/// <summary>
		/// Nullable, so an unset ID (null) can be told apart from a real ID of 0;
		/// areaFileRevisionID follows the same rule.
		/// </summary>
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
		/// Marked optional for data-contract serializers; when absent the value stays at its
		/// default of 0.
		/// </summary>
		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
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
