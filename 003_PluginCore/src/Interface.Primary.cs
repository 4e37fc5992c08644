using System; // Include System namespace to use the Action class type
using System.Collections.Generic;
using System.Xml.Linq;

internal interface IExportContext2
{
    List<ModelItem> GetModelItems();
    List<PropertySet> GetPropertySets();
    List<FileRecord> GetFileRecords();
    List<SheetRecord> GetSheetRecords();
    List<ViewRecord> GetViewRecords();
    List<WebFileData> GetWebFiles();
    List<string> GetNames();
    string ResolveValue(string key, string fallback);
    /// <summary>
    /// Returns the elements and also passes back the origin and scale through out parameters, so
    /// every implementation must assign both on every path.
    /// </summary>
    List<XElement> ReadXmlElements(out Vector3 origin, out double scale);
    Vector3 GetExportHeader();
    LocationImageInfo GetExportSetting(string name);
}

internal interface IStateProvider
{
    IStateHandler GetStateHandler();
}

public delegate void StatusCallback();

internal interface IImageProcessor
{
    /// <summary>
    /// converted reports whether the returned bytes differ in format from the input; it must be
    /// assigned on every path.
    /// </summary>
    byte[] ProcessImage(byte[] data, ImageFormat format, out bool converted);
}

/// <summary>
/// Node of a binary tree that also keeps sibling links and a parent link; when a node is moved, all
/// of these links must be updated together.
/// </summary>
[NodeKind(0)]
[NodeLevel(2)]
internal sealed class TreeNode
{
    public Point3D MinCorner;
    public Point3D MaxCorner;
    public long Timestamp;
    public double Weight;
    public int Depth;
    public int ChildCount;
    public int Index;
    public LayerInfo Layer;
    public TreeNode Parent;
    public TreeNode LeftChild;
    public TreeNode RightChild;
    public TreeNode PreviousSibling;
    public TreeNode NextSibling;
    public Appearance Appearance;
    public TreeValue Value;
    internal bool IsVisible;
    internal TreeState State;
}

/// <summary>
/// The constraint is self-referential: T must itself implement IChildCollection&lt;T&gt; and have a
/// parameterless constructor.
/// </summary>
internal interface IChildCollection<T> where T : class, IChildCollection<T>, new()
{
    void AddChild(ModelAccessor child);
    void RemoveChild(ModelAccessor child);
}

internal sealed class FolderSettings
{
    public string RootFolder;
    public string ModelFolder;
    public string OutputFolder;
    public string TempFolder;
    public string ArchiveFolder;
    public string LogFolder;
    public string ConfigFolder;
}

internal interface IInitializable
{
    void Initialize();
}

internal interface ILogSink
{
    Action<string, Exception> GetErrorLogger();
    void SetErrorLogger(Action<string, Exception> logger);
    Action<string> GetInfoLogger();
    void SetInfoLogger(Action<string> logger);
    string GetLogFilePath();
    void SetLogFilePath(string path);
    StringPair GetPair(string key);
    /// <summary>
    /// factory is used to build the pair when the key is absent; whether it runs when the key is
    /// already present depends on the implementation.
    /// </summary>
    StringPair GetOrAddPair(string key, string value, System.Func<string, string, StringPair> factory);
    string FormatPair(StringPair pair);
}

internal sealed class StringPair
{
    public string Key;
    public string Value;
}

/// <summary>
/// IRoomExportApi declares the same members with Payload types in place of the Summary types; a
/// change to one contract usually needs the same change to the other.
/// </summary>
public interface IRoomExporter
{
    double GetTolerance();
    string GetOutputName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    RoomSummary CreateRoomSummary(string name, double area);
    void ExportRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<RoomSummary> summaries, List<SheetSummary> sheets, List<ViewSummary> views, double offset, double elevation, double height);
    void ExportRoom(string name, List<RoomSummary> summaries, List<SheetSummary> sheets, List<List<GeoPosition>> outlines, double tolerance);
    void ExportSheets(string name, List<SheetSummary> sheets, List<List<GeoPosition>> outlines, double tolerance);
    void ExportSheets(string name, string id, int index, double scale, List<SheetSummary> sheets, List<ViewSummary> views);
    ExportSession StartSession();
    ExportSession GetCurrentSession();
    void WriteLog(string message);
}

internal enum ImageFormat
{
    Unknown = 0,
    Jpg = 1,
    Png = 2
}

public sealed class ViewSettings
{
    public string ViewName;
    public string ViewId;
    public bool IsVisible;
    public bool IsLocked;
    public bool IsDefault;
    public string Template;
    public string Notes;
}

public struct Point2D
{
    public double X;
    public double Y;
}

internal sealed class PageLayout
{
    public string PaperName;
    public double Scale;
    public int Columns;
    public int Rows;
    public int Orientation;
    public int Copies;
    public double Width;
    public double Height;
}

[System.Runtime.InteropServices.ComVisible(false)]
public abstract class PluginCommandBase
{
    public abstract string CommandsNamespace { get; }
}

internal interface ISerializer<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}

internal sealed class PackageData
{
    public byte[] Content;
    public FloatVector3[] MaterialEntries;
    public int[] Indices;
    public LayerEntry[] LayerEntries;
    public Transform Unit;
    public ProjectInfo Project;
}

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class UploadProgressEventArgs : System.EventArgs
{
    public bool IsComplete;
    public bool HasErrors;
    public ProgressInfo2 Progress;
    public string Message;
}

internal interface IStateHandler
{
    bool HasState();
    object GetState();
    void ResetState();
}

public sealed class WebFileData : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    public bool IsPublished;
    public bool IsLocked;
}

internal sealed class ItemCollections
{
    public List<CatalogItem> ItemEntries;
    public List<UploadRecord> ItemRecords;
}

internal interface IIterable<T> : IStateProvider
{
    IValueProvider<T> GetEnumerator();
}

internal interface IAsyncProvider<T>
{
    System.Threading.Tasks.Task<T> GetAsync();
}

internal sealed class Partitions<T>
{
    public List<T> First;
    public List<T> Second;
    public List<T> Third;
}

internal interface IAccessControl
{
    void GrantAccess(Principal principal, string resource);
    void GrantAccessList(Principal principal, System.Collections.Generic.IEnumerable<string> resources);
    bool HasAccess(string resource);
}

public interface IRoomExportApi
{
    double GetTolerance();
    string GetOutputName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    RoomPayload CreateRoomSummary(string name, double area);
    void ExportRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<RoomPayload> summaries, List<SheetPayload> sheets, List<ViewPayload> views, double offset, double elevation, double height);
    void ExportRoom(string name, List<RoomPayload> summaries, List<SheetPayload> sheets, List<List<GeoPosition>> outlines, double tolerance);
    void ExportSheets(string name, List<SheetPayload> sheets, List<List<GeoPosition>> outlines, double tolerance);
    void ExportSheets(string name, string id, int index, double scale, List<SheetPayload> sheets, List<ViewPayload> views);
    SessionPayload StartSession();
    SessionPayload GetCurrentSession();
    void WriteLog(string message);
}

internal interface IWizardPage
{
    App.Converters.WizardOptions Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    bool SkipPage { get; }
    void OnEnter();
    void OnLeave();
}

internal interface IItemFilter
{
    SelectionResult Filter(DocumentContext context, List<RoomGroup> groups, List<ElementInfo> elements, int mode);
}

public interface IGeometryReader
{
    GeometryData GetGeometry();
    bool HasGeometry();
    bool IsEmpty();
    double GetTotalArea();
    double GetLength(uint index);
    Transform GetUnit(uint index);
    char GetChar(uint index);
    uint GetIndex(char value);
    double GetDistance(uint from, uint to);
    double GetDepth(uint index);
    List<List<GeoPosition>> GetOutlines(uint index);
    bool TryGetName(LookupElement element, out string name);
    bool TryGetName(string key, out string name);
    void SetIndices(uint index, int[] indices);
    uint GetNextIndex(uint index);
}

[System.Runtime.InteropServices.ComVisible(false)]
public interface IStatusReporter
{
    string GetStatusText();
    int? GetErrorCode();
    void ClearStatus();
    void SetProgress(double progress);
}

internal sealed class TagGroup
{
    public string Name;
    public List<string> Tags;
}

internal static partial class CredentialNative
{
    /// <summary>
    /// CharSet Unicode selects the wide-character entry points named explicitly, and SetLastError
    /// lets callers read the Win32 error after a false return.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern CredentialNative.ParseResult CredUIParseUserNameW(string userName, System.Text.StringBuilder user, int userMaxChars, System.Text.StringBuilder domain, int domainMaxChars);
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredDeleteW(string target, CredentialNative.CredentialType type, int flags);
    /// <summary>
    /// The pointer returned in credentialPtr is allocated by the system and must be released with
    /// CredFree, or it leaks.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredReadW(string target, CredentialNative.CredentialType type, int reservedFlag, out IntPtr credentialPtr);
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredWriteW([System.Runtime.InteropServices.In] ref CredentialNative.CredentialInfo credential, [System.Runtime.InteropServices.In] uint flags);
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool CredFree([System.Runtime.InteropServices.In] IntPtr buffer);
    /// <summary>
    /// Sequential layout with Unicode strings must match the native CREDENTIALW structure field for
    /// field; reordering fields corrupts the marshalled data.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal struct CredentialInfo
    {
        public uint Flags;
        public CredentialNative.CredentialType Type;
        public IntPtr TargetName;
        public IntPtr Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// Size in bytes of the buffer at CredentialBlob, not a character count.
        /// </summary>
        public uint CredentialBlobSize;
        public IntPtr CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public IntPtr Attributes;
        public IntPtr TargetAlias;
        public IntPtr UserName;
    }
}

internal interface IPropertyMappingProvider
{
    List<PluginCore.Upload.RPC.Models.PluginWeb_File> GetMappingFiles();
    List<PluginCore.RPC.KeyValueIntString> GetSourceProperties();
    List<PluginCore.RPC.KeyValueIntString> GetPropertyMappingTargets();
    bool CommitPropertyMapping(List<PluginCore.Upload.RPC.Models.PluginWeb_PropertyChanges> changes);
    List<PluginCore.RPC.KeyValueIntString> GetPropertyValuesForFile(string fileId);
}

internal interface IExportSink
{
    void AddItem(ExportItem item);
    void HandleMessage(string message);
}

internal sealed class RoomGroup
{
    public string GroupName;
    public List<ElementInfo> Elements;
    public bool IsEnabled;
    public bool IsSelected;
    public CategoryInfo Category;
    public string Description;
    public bool IsLocked;
    public bool IsExpanded;
}

[System.Runtime.InteropServices.ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double MinHeight { get; set; }
    System.Windows.SizeToContent SizeToContent { get; set; }
    double Width { get; set; }
    event System.ComponentModel.CancelEventHandler Closing;
    bool? ShowDialog();
    bool? DialogResult { get; set; }
    void Close();
    ViewContent GetContent();
}

internal sealed class ExportEventArgs : System.EventArgs
{
    public bool IsSuccess;
    public bool IsCancelled;
}

internal sealed class RoomDimensions
{
    public string RoomName;
    public string RoomNumber;
    public double Area;
    public double Perimeter;
    public double Height;
    public double Volume;
    public double? LowerBound;
    public double? UpperBound;
    public double? Offset;
    public double? MinValue;
    public double? MaxValue;
}

/// <summary>
/// Numeric order follows the export pipeline, from properties through uploading to validating and
/// complete, so code comparing stages by value relies on this ordering.
/// </summary>
public enum ExportStage
{
    NONE = 0,
    PROPERTIES = 1,
    EXPORTROOMS = 2,
    EXPORTVIEWS = 3,
    EXPORT3D = 4,
    VALIDATION_COMPLEXITY = 5,
    EXPORTSHEETS = 6,
    PACKAGING = 7,
    UPLOADING = 8,
    BOXUPLOADING = 9,
    VALIDATING = 10,
    COMPLETE = 11
}

internal sealed class BoundingBox2
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// MinX to MaxY are only meaningful when IsValid is true; an empty box keeps the default zeros.
    /// </summary>
    public bool IsValid;
}

internal interface IStepHandler<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    /// <summary>
    /// Initialize returns the result object that the Commit calls then fill, so it is expected to
    /// run before any Commit.
    /// </summary>
    TResult Initialize();
}

internal interface IFileExporter
{
    void ExportFiles(List<string> files, string destination);
    bool CustomWindow(string name);
}
