using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;
using BoxUpload;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;


internal interface IExportSource
{
    List<WebPluginData> GetDrawings();
    List<WebItemData> GetModels();
    List<ReportSection> GetViews();
    List<SettingRecord> GetSettingRecords();
    List<PluginInfo> GetFamilies();
    List<WebDataItem> GetDataItems();
    List<string> GetWarnings();
    string ResolvePath(string folder, string name);
    /// <summary>
    /// The origin and rotation come back with the XML elements so positions can be put in one
    /// frame.
    /// </summary>
    List<XElement> ReadXml(out Vector32 origin, out double rotation);
    Vector32 GetSettings();
    LocationImageRequest GetLocationImageRequest(string id);
}

internal interface IContextProvider
{
    IStatusSource GetContext();
}

internal interface IMappingFileCommands
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueIntString> GetSourceProperties();
    List<KeyValueIntString> GetPropertyMappingTargets();
    bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> changes);
    List<KeyValueIntString> GetPropertyValuesForFile(string fileId);
}

internal interface IResolver
{
    SourceCodeGenerator Resolve(TextSubstitutor substitutor, List<ItemGroup> groups, List<SettingsNode> settings, int depth);
}

/// <summary>
/// new hides GetState from IStatusSource and returns a typed T instead.
/// </summary>
internal interface ICursor<T> : IStatusSource, IResettable
{
    new T GetState();
}

internal interface IIterable<T> : IContextProvider
{
    /// <summary>
    /// Returns the custom ICursor, not IEnumerator, so foreach does not work on it directly.
    /// </summary>
    ICursor<T> GetEnumerator();
}
