/*
 * Builds a model-type upload file record, taking name, title and GUID from the report section and
 * everything else from the box file; ToolTipRooms is the section's settings count, or null when it
 * has none.
 */
using System;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class ModelFileFactory : FileUploaderBase<ReportSection>
{
	public override PluginWeb_File UploadFile(
		ReportSection X,
		CAD_BoxFile Y,
		string A,
		SelectionExport B
		)
	{
		PluginWeb_File F = new PluginWeb_File
		{
			Name = X.Name,
			FileName = X.GetTitle(),
			Guid = X.Guid,
			FileAssetType = AssetType.Model,

			ToolTipRooms = X.GetSettings().Any() ? X.GetSettings().Count.ToString() : null
		};

		PluginWeb_File G = F;

		// 額外屬性
		G.ExternalID = X.Guid;
		G.Version = Y.Version;

		G.ExistingBoxName = Y.ExistingBoxName;

		G.FolderID = Y.FolderID;

		G.MasterID = Y.MasterID;

		G.AreaFileID = Y.AreaFileID;

		G.SelectableStatusKeyValues = Y.SelectableStatusKeyValues;

		// A FolderID of -1 uses a fixed resolved string instead of the box path.
		G.Path = Y.FolderID == -1
				 ? StringResolver.Decode(344145699) : Y.Path;

		G.Properties = Y.Properties;

		return F;
	}
}
