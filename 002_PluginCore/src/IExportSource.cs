using System.Collections.Generic;
using System.Xml.Linq;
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
    List<XElement> ReadXml(out Vector3D origin, out double rotation);
    Vector3D GetSettings();
    LocationImageBundle GetLocationImageRequest(string id);
}
