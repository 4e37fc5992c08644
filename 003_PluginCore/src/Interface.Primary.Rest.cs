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

internal sealed class ItemCollections
{
    public List<CatalogItem> ItemEntries;
    public List<UploadRecord> ItemRecords;
}

internal interface IIterable<T> : IStateProvider
{
    IValueProvider<T> GetEnumerator();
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
