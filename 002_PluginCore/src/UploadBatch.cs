using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;

/// <summary>
/// The drawings of one upload: the drawing files to send, the external ids that the box already
/// holds (external id to file id; a drawing found there is shared, not new) and whether the batch
/// has been sent.
/// </summary>
internal sealed class UploadBatch
{
	public List<PluginWeb_File> Files = new List<PluginWeb_File>();
	private Dictionary<string, string> sharedFiles = new Dictionary<string, string>();
	private bool isDone;

	public void SetMetadata(Dictionary<string, string> value) { sharedFiles = value; }
	public Dictionary<string, string> GetSharedFiles() { return sharedFiles; }
	public bool GetIsDone() { return isDone; }
	public void SetIsDone(bool value) { isDone = value; }

	/// <summary>
	/// True when the box already holds views or sheets of this model, whose earlier geometry
	/// selections the exporter then loads.
	/// </summary>
	public bool HasViews() { return sharedFiles.Count > 0; }
}
