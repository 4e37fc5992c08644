using System;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

/// <summary>
/// Builds the web file record for a document, taking values from boxFile where present and
/// otherwise deriving defaults from the document and the external id.
/// </summary>
internal sealed class UploadFileMapper : FileUploaderBase<WebPluginData>
{
    /// <summary>
    /// With boxFile null, FileName becomes the document name plus ".dwf", FolderID becomes -1, Path
    /// becomes the decoded default, Version becomes null, and Properties becomes an empty list.
    /// </summary>
    public override PluginWeb_File UploadFile(WebPluginData document, CAD_BoxFile boxFile, string externalID, SelectionExport selection)
    {
        // A document with no items (a view) is uploaded as a view, a sheet with its viewports as a
        // drawing.
        PluginWeb_File saveFile = new PluginWeb_File
        {
            Name = document.Name,
            Guid = document.Guid,
            ViewID = document.GetDisplayName(),

            FileName = !string.IsNullOrEmpty(boxFile?.ExistingBoxName) ? boxFile.ExistingBoxName : document.Name + ".dwf",
            ExternalID = !string.IsNullOrEmpty(boxFile?.ExternalID) ? boxFile.ExternalID : externalID,
            Version = !string.IsNullOrEmpty(boxFile?.Version) ? boxFile.Version : null,
            ExistingBoxName = boxFile?.ExistingBoxName ?? string.Empty,
            ParentGuid = string.Empty,
            FolderID = boxFile?.FolderID ?? -1,
            Path = (boxFile?.FolderID ?? -1) == -1 ? StringResolver.Decode(344145699) : boxFile?.Path,
            SelectableStatusKeyValues = boxFile?.SelectableStatusKeyValues,
            MasterID = boxFile?.MasterID ?? null,
            AreaFileID = boxFile?.AreaFileID ?? null,
            FileAssetType = (document.GetItems() == null) ? AssetType.View : AssetType.Drawing,

            SheetNumber = document.Description,

            ToolTipRooms = string.Empty,
            Properties = boxFile?.Properties ?? new System.Collections.Generic.List<CAD_BoxProperty>()
        };

        // The record is only built and returned; nothing is sent from this method.
        return saveFile;
    }
}
