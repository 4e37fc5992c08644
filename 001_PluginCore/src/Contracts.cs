using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;

internal abstract class EntityFactory
{
    /// <summary>
    /// The constraint requires a public parameterless constructor and a self-referencing
    /// IEntity&lt;T&gt;, letting the factory build instances generically.
    /// </summary>
    public abstract void Populate<T>(IObjectSetting setting) where T : class, IEntity<T>, new();
    public abstract T Create<T>() where T : class, IEntity<T>, new();
    /// <summary>
    /// Passed by ref so the implementation may substitute a different instance.
    /// </summary>
    public abstract void Refresh<T>(ref T item) where T : class, IEntity<T>, new();
}

public interface IDataGateway
{
    /// <summary>
    /// Indexes are uint, so callers cannot pass negative positions; range checks are left to
    /// implementations.
    /// </summary>
    EmbeddingPermission GetSession();
    bool IsConnected();
    bool IsReady();
    double GetBaseScore();
    double GetWeight(uint index);
    BoundingBox GetItemAt(uint index);
    char GetCharAt(uint index);
    uint GetIndexOf(char value);
    double GetRange(uint first, uint second);
    double GetScore(uint index);
    List<List<BuildOptions>> GetGroups(uint index);
    /// <summary>
    /// Try pattern: returns false and leaves name unassigned in meaning when the key is not found.
    /// </summary>
    bool TryGetName(LocalizedName key, out string name);
    bool TryGetName(string key, out string name);
    void Fill(uint index, int[] values);
    uint MapIndex(uint index);
}

internal interface IRefreshable
{
    void Refresh();
}

internal interface IIterationSource
{
    IIterator GetIterator();
}

public interface IRoomExporter
{
    double GetElevation();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    RoomParameter CreateParameter(string name, double value);
    void AddRoom(Room room, string name, List<RoomParameter> parameters, List<RoomSheet> sheets, List<RoomSheetItem> items, double x, double y, double z);
    /// <summary>
    /// Overload without a Revit Room, for rooms built from data alone; the other overload also
    /// takes x, y, z placement.
    /// </summary>
    void AddRoom(string name, List<RoomParameter> parameters, List<RoomSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, List<RoomSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, string title, int index, double value, List<RoomSheet> sheets, List<RoomSheetItem> items);
    RootItemList GetRootItem();
    RootItemList GetParentItem();
    void Export(string path);
}

/// <summary>
/// Curiously recurring constraint ties each entity type to itself so factory methods return the
/// concrete type.
/// </summary>
internal interface IEntity<T> where T : class, IEntity<T>, new()
{
    void Attach(EntityFactory factory);
    void Detach(EntityFactory factory);
}

internal interface IWizardPage
{
    /// <summary>
    /// Set-only so the wizard pushes shared options into each page before OnEnter.
    /// </summary>
    App.Revit.Ui.ExportOptions Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    /// <summary>
    /// When true the wizard moves past this page without showing it.
    /// </summary>
    bool SkipPage { get; }
    void OnEnter();
    void OnLeave();
}

internal interface IImportSource
{
    List<ExportOptions> GetExportOptions();
    List<Level2> GetLevels();
    List<ProjectRecord> GetRooms();
    List<RoomRecord> GetSheets();
    List<LevelRecord> GetLevelRecords();
    List<CloudDataItem> GetDataItems();
    List<string> GetFileNames();
    string ResolvePath(string basePath, string name);
    /// <summary>
    /// Returns origin and rotation angle alongside the parsed elements.
    /// </summary>
    List<XElement> ParseXml(out Vector3 origin, out double angle);
    Vector3 GetOrigin();
    LocationImageBundle GetLocationImage(string id);
}

[ComVisible(false)]
public interface ISessionToken
{
    string GetToken();
    /// <summary>
    /// Null when the session carries no known timeout.
    /// </summary>
    int? GetTimeoutSeconds();
    void Invalidate();
    void Extend(double seconds);
}

/// <summary>
/// Same shape as IRoomExporter but typed for report parameters and sheets.
/// </summary>
public interface IRoomReportExporter
{
    double GetElevation();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    ReportParameter CreateParameter(string name, double value);
    void AddRoom(Room room, string name, List<ReportParameter> parameters, List<ReportSheet> sheets, List<FxSlotHolder> items, double x, double y, double z);
    void AddRoom(string name, List<ReportParameter> parameters, List<ReportSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, List<ReportSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, string title, int index, double value, List<ReportSheet> sheets, List<FxSlotHolder> items);
    ParentItemList GetRootItem();
    ParentItemList GetParentItem();
    void Export(string path);
}

internal interface IPropertyMapper
{
    List<PluginCore.Upload.RPC.Models.PluginWeb_File> GetMappingFiles();
    List<PluginCore.RPC.KeyValueIntString> GetSourceProperties();
    List<PluginCore.RPC.KeyValueIntString> GetPropertyMappingTargets();
    bool CommitPropertyMapping(List<PluginCore.Upload.RPC.Models.PluginWeb_PropertyChanges> changes);
    List<PluginCore.RPC.KeyValueIntString> GetPropertyValuesForFile(string fileId);
}

/// <summary>
/// CanCommit should be checked before Commit; Initialize yields the result object that commits
/// build up.
/// </summary>
internal interface ICommitter<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TResult Initialize();
}

internal interface IMessageSink
{
    void Report(ElementBase element);
    void Notify(string message);
}

internal interface IFileStore
{
    void WriteFile(ExportFile file, string path);
    void WriteFiles(ExportFile file, IEnumerable<string> paths);
    bool Exists(string path);
}

internal interface IIterableSource<T> : IIterationSource
{
    IValueProvider<T> GetEnumerator();
}

internal interface IValueConverter<T>
{
    string ToText(T value);
    T FromObject(object value);
}

internal interface IIterator
{
    bool MoveNext();
    object Current();
    void Reset();
}

internal interface IByteTransformer
{
    /// <summary>
    /// changed reports whether the output differs from the input, so callers can skip rewriting
    /// unchanged data.
    /// </summary>
    byte[] Transform(byte[] data, ImageFormat format, out bool changed);
}
