/*
 * Builds a PluginWeb_File for an AssetSource. Name, file name and Guid come from the source.
 * Version, folder, master and area IDs, status values, path and properties come from the box file.
 * The asset type is always Model.
 */
using System.Linq;
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class PluginFileMapper : FileConverterBase<AssetSource>
{
    public override PluginWeb_File CreateFile(AssetSource source, CAD_BoxFile boxFile, string name, PluginXmlState state)
    {
        // The source Guid fills both Guid and ExternalID. ToolTipRooms holds the item count from
        // iiy() as text, so three items give "3", and it stays null when that collection is empty.
        // A FolderID of -1 replaces the box file path with a fixed table string.
        var pwf = new PluginWeb_File()
        {
            Name = source.Name,
            FileName = source.iis(),
            Guid = source.Guid,
            FileAssetType = AssetType.Model,
            ToolTipRooms = source.iiy().Any() ? source.iiy().Count.ToString() : null,
            ExternalID = source.Guid,
            Version = boxFile.Version,
            ExistingBoxName = boxFile.ExistingBoxName,
            FolderID = boxFile.FolderID,
            MasterID = boxFile.MasterID,
            AreaFileID = boxFile.AreaFileID,
            SelectableStatusKeyValues = boxFile.SelectableStatusKeyValues,
            Path = boxFile.FolderID == -1 ? StringTable.cxg(-417568611) : boxFile.Path,
            Properties = boxFile.Properties
        };
        return pwf;
    }
}
