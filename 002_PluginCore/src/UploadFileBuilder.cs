/*
 * Builds the upload record for a report section as an IFC file under Design, with a fixed version
 * and no folder, master or area link.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed class UploadFileBuilder : FileUploaderBase<ReportSection> {
	public override PluginWeb_File UploadFile(ReportSection section, CAD_BoxFile boxFile, string path, SelectionExport selection) {
		string fileName = ToIfcFileName(section.GetTitle());
		// The first two characters of the section Guid are swapped for "IFC_", so "ABc123" becomes
		// "IFC_c123". A Guid shorter than two characters throws ArgumentOutOfRangeException.
		string guid = "IFC_" + section.Guid.Remove(0, 2);
		return new PluginWeb_File {
			Name = section.Name,
			FileName = fileName,
			Guid = guid,
			FileAssetType = AssetType.IFC,
			IFCConfiguration = ((!string.IsNullOrEmpty(selection.GetOptionalValue())) ? selection.GetOptionalValue() : null),
			ExternalID = guid,
			Path = "Design",
			Version = "0.0.0.0",
			FolderID = -1,
			MasterID = null,
			AreaFileID = null,
			Properties = new List<CAD_BoxProperty>()
		};
	}

	private string ToIfcFileName(string title) {
		return TextUtilities.ReplaceExtension(title, "ifc");
	}
}
