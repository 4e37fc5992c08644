using System.Collections.Generic;

internal interface IPropertyMappingProvider
{
    List<PluginCore.Upload.RPC.Models.PluginWeb_File> GetMappingFiles();
    List<PluginCore.RPC.KeyValueIntString> GetSourceProperties();
    List<PluginCore.RPC.KeyValueIntString> GetPropertyMappingTargets();
    bool CommitPropertyMapping(List<PluginCore.Upload.RPC.Models.PluginWeb_PropertyChanges> changes);
    List<PluginCore.RPC.KeyValueIntString> GetPropertyValuesForFile(string fileId);
}
