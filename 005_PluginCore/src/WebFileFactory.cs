/*
 * Builds a web file record from plugin data. Name, Guid and ViewID come from the data. The file
 * name, external id, version, folder, path and properties come from the box file when it is
 * present and filled, with fixed defaults otherwise.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class WebFileFactory : FileConverterBase<WebPluginData>
{
    public override PluginWeb_File CreateWebFile(WebPluginData data, CAD_BoxFile boxFile, string externalId, PluginXmlState state)
    {
        var file = new PluginWeb_File { Name = data.Name, Guid = data.Guid, ViewID = data.GetName() };
        // Without an existing box name, the file name is the data name plus a suffix from the
        // string table.
        file.FileName = !string.IsNullOrEmpty(boxFile?.ExistingBoxName)
            ? boxFile.ExistingBoxName
            : data.Name + StringTable.GetString(-417504248);
        file.ExternalID = !string.IsNullOrEmpty(boxFile?.ExternalID) ? boxFile.ExternalID : externalId;
        file.Version = !string.IsNullOrEmpty(boxFile?.Version) ? boxFile.Version : null;
        file.ExistingBoxName = boxFile?.ExistingBoxName ?? string.Empty;
        file.ParentGuid = string.Empty;
        // With no box file the folder is -1, which the path rule below treats as having no folder.
        file.FolderID = boxFile?.FolderID ?? -1;
        // A missing box file, or a folder of -1, gives a default path from the string table
        // instead of the box path.
        file.Path = boxFile == null || boxFile.FolderID == -1
            ? StringTable.GetString(-417568611)
            : boxFile?.Path;
        file.SelectableStatusKeyValues = boxFile?.SelectableStatusKeyValues;
        file.MasterID = boxFile?.MasterID;
        file.AreaFileID = boxFile?.AreaFileID;
        // Data with a non-null item list is a sheet; otherwise it is a view.
        file.FileAssetType = data.GetItems() == null ? AssetType.View : AssetType.Sheet;
        file.SheetNumber = data.Description;
        file.ToolTipRooms = string.Empty;
        file.Properties = boxFile?.Properties ?? new List<CAD_BoxProperty>();
        return file;
    }
}
