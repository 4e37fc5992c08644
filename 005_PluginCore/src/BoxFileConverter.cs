/*
 * Builds a PluginWeb_File for upload from an AssetSource. It copies the name, derives the file
 * name and identifiers, and fills the remaining fields with fixed defaults.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class BoxFileConverter : FileConverterBase<AssetSource>
{
    public override PluginWeb_File ToUploadFile(AssetSource root, CAD_BoxFile chunk, string name, PluginXmlState optConfig)
    {
        var webFile = new PluginWeb_File
        {
            Name = root.Name,
            FileName = GetFileName(root.iis()),
            Guid = StringTable.cxg(-417568558) + root.Guid.Remove(0, 2),
            FileAssetType = AssetType.IFC,
            IFCConfiguration = string.IsNullOrEmpty(optConfig.GetReferenceName()) ? null : optConfig.GetReferenceName(),
            ExternalID = StringTable.cxg(-417568558) + root.Guid.Remove(0, 2),
            
            Path = "",
            Version = "1.0.0.0",
            FolderID = -1,
            MasterID = null,
            AreaFileID = null,

            Properties = new List<CAD_BoxProperty>()
        };
        return webFile;
    }

    private string GetFileName(string fileName)
    {
        return FileNameHelper.jjz(fileName, StringTable.cxg(-417568731));
    }
}
