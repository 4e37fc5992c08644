using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal interface IMappingFileCommands
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueIntString> GetSourceProperties();
    List<KeyValueIntString> GetPropertyMappingTargets();
    bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> changes);
    List<KeyValueIntString> GetPropertyValuesForFile(string fileId);
}
