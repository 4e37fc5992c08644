using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal interface IPropertyMappingService2
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueIntString> GetSourceProperties();
    List<KeyValueIntString> GetPropertyMappingTargets();
    bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> changes);
    List<KeyValueIntString> GetPropertyValuesForFile(string fileId);
}

internal interface IStreamTransformer
{
    /// <summary>
    /// The out flag tells the caller whether the returned bytes differ from the input.
    /// </summary>
    byte[] Transform(byte[] data, ImageFormat format, out bool changed);
}

[ComVisible(false)]
public sealed class ImageLocationPost
{
    public PostLocationImage Image;
    public List<KeyValueStringString> Properties;
}
