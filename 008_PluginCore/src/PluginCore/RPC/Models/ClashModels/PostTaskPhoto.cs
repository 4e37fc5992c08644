/*
 * Holds one photo attachment: bytes, extension, file name, metadata pairs, and optional upload,
 * revision and binary-store ids.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels;

[ComVisible(false)]
public class PostTaskPhoto
{
	/// <summary>
	/// The only member exposed through a property; all the others are public fields.
	/// </summary>
	private int _CommentRevisionAttachmentID;

	public List<KeyValueShared> Metadata;

	public byte[] Data;

	public string Extension;

    /// <summary>
    /// Nullable so that a missing upload id reads as null, not 0.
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
			return _CommentRevisionAttachmentID;
		}
		set
		{
			_CommentRevisionAttachmentID = value;
		}
	}
}
