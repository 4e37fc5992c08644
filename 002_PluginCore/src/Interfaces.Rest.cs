using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;
using BoxUpload;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;


/// <summary>
/// Writes area data for a document; GetScaleFactor converts model units to output units.
/// </summary>
public interface IDocumentExporter
{
    double GetScaleFactor();
    string GetName();
    Dictionary<string, object> GetProperties();
    StringPair CreateItem(string name, double value);
    StringPair CreateGroup(string name, double value);
    /// <summary>
    /// This overload takes corner sets and a 3D origin; the next one takes flat outlines and a
    /// single value.
    /// </summary>
    void Build(string name, List<StringPair> items, List<Quad> quads, List<CornerSet> corners, double x, double y, double z);
    void Build(string name, List<StringPair> items, List<Quad> quads, List<List<Point2D2>> outlines, double value);
    /// <summary>
    /// Attach adds to an item already built under the given name, so it should follow Build.
    /// </summary>
    void Attach(string name, List<Quad> quads, List<CornerSet> corners);
    void Attach(string name, List<Quad> quads, List<List<Point2D2>> outlines, double value);
    void Link(string name, List<Quad> quads, List<List<Point2D2>> outlines);
    AreaMode GetPrimaryTable();
    AreaMode GetSecondaryTable();
    /// <summary>
    /// Save is the last call, once all items have been built and attached.
    /// </summary>
    void Save(string path);
}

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

internal interface IWizardPage
{
    /// <summary>
    /// Write-only; the wizard sets the session before the page is activated.
    /// </summary>
    UploadSession Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    /// <summary>
    /// When SkipPage is true the wizard moves past the page.
    /// </summary>
    bool SkipPage { get; }
    /// <summary>
    /// Activate and Deactivate come in pairs as the user enters and leaves a page.
    /// </summary>
    void Activate();
    void Deactivate();
}

/// <summary>
/// Room version of the exporter; Build can take the Revit Room the data comes from.
/// </summary>
public interface IRoomExporter
{
    double GetScaleFactor();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    NamePair CreateItem(string name, double value);
    void Build(Room room, string name, List<NamePair> items, List<TextQuad> quads, List<SlotBuffer> slots, double x, double y, double z);
    void Build(string name, List<NamePair> items, List<TextQuad> quads, List<List<Point2D2>> outlines, double value);
    void Attach(string name, List<TextQuad> quads, List<List<Point2D2>> outlines, double value);
    void Attach(string name, string label, int index, double value, List<TextQuad> quads, List<SlotBuffer> slots);
    CalculationMode GetPrimaryTable();
    CalculationMode GetSecondaryTable();
    void Save(string path);
}

/// <summary>
/// Same calls as IRoomExporter but with the V2 item, label and view types, so the two versions do
/// not mix.
/// </summary>
public interface IRoomExporterV2
{
    double GetScaleFactor();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    StringPair2 CreateItem(string name, double value);
    void Build(Room room, string name, List<StringPair2> items, List<LabelSet2> labels, List<ViewSet2> views, double x, double y, double z);
    void Build(string name, List<StringPair2> items, List<LabelSet2> labels, List<List<Point2D2>> outlines, double value);
    void Attach(string name, List<LabelSet2> labels, List<List<Point2D2>> outlines, double value);
    void Attach(string name, string label, int index, double value, List<LabelSet2> labels, List<ViewSet2> views);
    CalculationMode2 GetPrimaryTable();
    CalculationMode2 GetSecondaryTable();
    void Save(string path);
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
