/*
 * Carries one photo's bytes, extension, file name, metadata and related IDs for RPC transfer.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC.Models.ClashModels
{
  [ComVisible(false)]
  public class PostTaskPhoto
  {
    private int commentRevisionAttachmentID;
    public List<KeyValueShared> Metadata;
    public byte[] Data;
    public string Extension;

    /// <summary>
    /// UploadID and BinaryStoreGuid are marked as not required; UploadID stays null when it is
    /// absent.
    /// </summary>
    [DataMember(IsRequired = false)]
    public int? UploadID;

    public int? AreaFileRevisionID;

    /// <summary>
    /// A plain wrapper over the private field, with no checks.
    /// </summary>
    public int CommentRevisionAttachmentID
    {
      get => this.commentRevisionAttachmentID;
      set => this.commentRevisionAttachmentID = value;
    }

    public string FileName;

    [DataMember(IsRequired = false)]
    public string BinaryStoreGuid;
  }
}
