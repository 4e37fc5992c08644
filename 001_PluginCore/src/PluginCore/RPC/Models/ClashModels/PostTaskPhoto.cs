/*
 * Describes one photo attachment: metadata pairs, raw bytes, extension, file name and several ids,
 * most as public fields and one wrapped in a property.
 */
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC.Models.ClashModels;

[ComVisible(false)]
public class PostTaskPhoto
{
	public List<KeyValueShared> Metadata;

	public byte[] Data;

	public string Extension;

	[DataMember(IsRequired = false)]
	public int? UploadID;

	private int commentRevisionAttachmentId;

	public int? AreaFileRevisionID;

	public string FileName;

	[DataMember(IsRequired = false)]
	public string BinaryStoreGuid;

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
}
