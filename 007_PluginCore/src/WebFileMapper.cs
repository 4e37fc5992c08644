/*
 * Maps a drawing sheet and the box file it goes into to a web file record. The sheet supplies the
 * name, display name and Guid, which is also used as ExternalID. The room tooltip is null when
 * there are no rooms and otherwise the count, such as "3". The box file supplies version, folder
 * and properties, and Path is empty when FolderID is -1.
 */
using System.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class WebFileMapper : FileUploadBuilder<DrawingSheet>
{
	public override PluginWeb_File CreateFile(DrawingSheet fl, CAD_BoxFile currrent_file, string ifc_file_path,
		MainUploadModel model_detail_info)
	{
		var web_file = new PluginWeb_File()
		{
			Name = fl.Name,
			FileName = fl.GetPluginWebFileDisplayName(),
			Guid = fl.Guid,
			FileAssetType = ExportItemKind.Model,
			ToolTipRooms = !fl.GetRooms().Any() ? null : fl.GetRooms().Count.ToString(),
			ExternalID = fl.Guid,

			Version = currrent_file.Version,
			ExistingBoxName = currrent_file.ExistingBoxName,

			FolderID = currrent_file.FolderID,

			Path = currrent_file.FolderID == -1 ? "" : currrent_file.Path,

			MasterID = currrent_file.MasterID,
			AreaFileID = currrent_file.AreaFileID,
			Properties = currrent_file.Properties,
			
			SelectableStatusKeyValues = currrent_file.SelectableStatusKeyValues,
		};

		return web_file;
	}
}
