using Autodesk.Revit.DB.Architecture;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }

    double MinHeight { get; set; }

    SizeToContent SizeToContent { get; set; }

    double Width { get; set; }

    event CancelEventHandler Closing;

    bool? ShowDialog();

    bool? DialogResult { get; set; }

    void Close();

    ServiceWebView GetDialogContent();
}

internal interface IExportProcessor
{
    /// <summary>
    /// A null replacer means no tag substitution is done during processing.
    /// </summary>
    SchemaWriter Process(TagReplacer? replacer, List<MethodDefinition> settings, List<ColumnDefinition> columns, int index);
}

public interface IExportSession
{
    double GetScale();

    string GetTitle();

    Dictionary<string, object?> GetProperties();

    void SetProperty(string name, string value);

    StringPair CreateItem(string name, double value);

    void ExportArea(Room room, string name, List<StringPair> items, List<SheetRecord> sheets, List<DrawingRecord> drawings, double offsetX, double offsetY, double rotation);

    void ExportArea(string name, List<StringPair> items, List<SheetRecord> sheets, List<List<Double2>> outlines, double scale);

    void ExportDrawings(string name, List<SheetRecord> sheets, List<List<Double2>> outlines, double scale);

    void ExportDrawings(string name, string title, int index, double scale, List<SheetRecord> sheets, List<DrawingRecord> drawings);

    ReportBuilder GetPrimaryReport();

    ReportBuilder GetSecondaryReport();

    void SetOutputFolder(string folder);
}

internal interface IPropertyMappingCommands
{
    List<PluginCore.Upload.RPC.Models.PluginWeb_File> GetMappingFiles();

    List<KeyValueIntString> GetSourceProperties();

    List<KeyValueIntString> GetPropertyMappingTargets();

    bool CommitPropertyMapping(List<PluginCore.Upload.RPC.Models.PluginWeb_PropertyChanges> changes);

    List<KeyValueIntString> GetPropertyValuesForFile(string fileId);
}

internal sealed class ExportBundle
{
    public List<SelectionEntry>? Entries = null;

    public List<SectionData>? Sections = null;
}

/// <summary>
/// SpatialNode is a tree with explicit links: Parent, FirstChild, LastChild and the sibling
/// pointers must be updated together on insert or removal, or traversal in one direction will
/// disagree with the other.
/// </summary>
[Nullable(0)]
[NullableContext(2)]
internal sealed class SpatialNode
{
    public RoundedPoint BoundsMin = null;

    public RoundedPoint? BoundsMax = null;

    public long Identifier;

    public double Weight;

    public int Depth;

    /// <summary>
    /// Must equal the number of nodes reachable from FirstChild through NextSibling.
    /// </summary>
    public int ChildCount;

    public int Index;

    public ScheduleItem Geometry = null;

    public SpatialNode? Parent = null;

    public SpatialNode? FirstChild = null;

    public SpatialNode? NextSibling = null;

    public SpatialNode? PreviousSibling = null;

    public SpatialNode? LastChild = null;

    public NodeSettings? Settings = null;

    public MetadataBag? Metadata = null;

    internal bool IsExpanded;

    internal NodeOwner? Owner;
}

internal static partial class NativeCredentials
{
    /// <summary>
    /// The buffer sizes are character counts, and each StringBuilder needs at least that capacity
    /// before the call. SetLastError lets Marshal.GetLastWin32Error report the cause of a failed
    /// call.
    /// </summary>
    [DllImport("credui.dll", EntryPoint="CredUIParseUserNameW", CharSet=CharSet.Unicode, SetLastError=true)]
    internal static extern CredentialParseResult CredUIParseUserName(string userName, StringBuilder user, int userMaxChars, StringBuilder domain, int domainMaxChars);

    /// <summary>
    /// A false result means the delete failed. With SetLastError set, the Win32 error code is read
    /// with Marshal.GetLastWin32Error straight after the call, before any other interop call
    /// overwrites it.
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint="CredDeleteW", CharSet=CharSet.Unicode, SetLastError=true)]
    internal static extern bool CredDelete(string target, NativeCredentials.CredentialTarget type, int flags);

    /// <summary>
    /// On success the credential pointer refers to memory owned by the credential store and must be
    /// released with CredFree once its fields have been copied out; it must not be freed any other
    /// way.
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint="CredReadW", CharSet=CharSet.Unicode, SetLastError=true)]
    internal static extern bool CredRead(string target, NativeCredentials.CredentialTarget type, int reservedFlag, out nint credentialPtr);

    [DllImport("Advapi32.dll", EntryPoint="CredWriteW", CharSet=CharSet.Unicode, SetLastError=true)]
    internal static extern bool CredWrite([In] ref NativeCredentials.NativeCredential userCredential, [In] uint flags);

    /// <summary>
    /// Accepts only pointers handed out by CredRead; the same pointer must be freed exactly once.
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint="CredFree", SetLastError=true)]
    internal static extern bool CredFree([In] nint buffer);

    /// <summary>
    /// Field order and types must match the native CREDENTIALW layout exactly, because sequential
    /// layout is marshalled by position; reordering, adding or retyping a field corrupts every read
    /// and write.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    internal struct NativeCredential
    {
        public uint Flags;

        public NativeCredentials.CredentialTarget CredentialType;

        /// <summary>
        /// String members are raw pointers, so text must be marshalled by hand, and whoever
        /// allocates that memory must free it after CredWrite returns.
        /// </summary>
        public nint TargetName;

        public nint Comment;

        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;

        /// <summary>
        /// The blob size is a byte count, not a character count; a UTF-16 secret of 8 characters
        /// needs 16.
        /// </summary>
        public uint CredentialBlobSize;

        public nint CredentialBlob;

        public uint Persist;

        public uint AttributeCount;

        public nint Attributes;

        public nint TargetAlias;

        public nint UserName;
    }
}

internal abstract class FileUploadBuilder<TSource>
{
    public abstract PluginCore.Upload.RPC.Models.PluginWeb_File CreateFile(TSource source, CAD_BoxFile boxFile, string path, MainUploadModel model);
}

internal interface IResultProvider
{
    IRecordState GetState();
}

internal sealed class SectionData
{
    public string? Id = null;

    public string? Title = null;

    public string? Description = null;

    public List<ElementRecord> Elements = null;

    public SectionSettings Settings = null;
}

internal interface IAttachmentRegistry
{
    void Attach(AttachmentTarget target, string name);

    void AttachAll(AttachmentTarget target, IEnumerable<string>? names);

    bool IsRegistered(string? name);
}

public delegate void ExportEventHandler(object? sender, ExportEventArgs? e);

public interface IRoomExportSink
{
    double GetSheetScale();

    string GetSheetTitle();

    Dictionary<string, object?> GetSheetProperties();

    void SetSheetProperty(string name, string value);

    SheetItem CreateSheetItem(string name, double value);

    void ExportSheetArea(Room room, string name, List<SheetItem> items, List<TextQuad> texts, List<ElementBuffer> elements, double offsetX, double offsetY, double rotation);

    void ExportSheetArea(string name, List<SheetItem> items, List<TextQuad> texts, List<List<Double2>> outlines, double scale);

    void ExportSheetDrawings(string name, List<TextQuad> texts, List<List<Double2>> outlines, double scale);

    void ExportSheetDrawings(string name, string title, int index, double scale, List<TextQuad> texts, List<ElementBuffer> elements);

    SheetReport GetSheetPrimaryReport();

    SheetReport GetSheetSecondaryReport();

    void SetSheetOutputFolder(string folder);
}

public interface IPlanExportSink
{
    double GetPlanScale();

    string GetPlanName();

    Dictionary<string, object?> GetPlanProperties();

    PlanItem CreatePlanItem(string name, double value);

    PlanItem AddPlanLayer(string name, double value);

    void ExportPlanArea(string name, List<PlanItem> items, List<PlanDrawing> drawings, List<PlanAnnotation> annotations, double offsetX, double offsetY, double rotation);

    void ExportPlanArea(string name, List<PlanItem> items, List<PlanDrawing> drawings, List<List<Double2>> outlines, double scale);

    void ExportPlanDrawing(string name, List<PlanDrawing> drawings, List<PlanAnnotation> annotations);

    void ExportPlanDrawing(string name, List<PlanDrawing> drawings, List<List<Double2>> outlines, double scale);

    void ExportPlanSheet(string name, List<PlanDrawing> drawings, List<List<Double2>> outlines);

    PlanReport GetPlanPrimaryReport();

    PlanReport GetPlanSecondaryReport();

    void SetPlanOutputFolder(string folder);
}

[ComVisible(false)]
public sealed class LocationPostData
{
    public PostLocationImage? LocationImage = null;

    public List<KeyValueStringString> Properties = null;
}

namespace PluginCore.Interfaces
{
    internal interface IViewManager<TView, TIdentifier>
    {
        TView GetView();

        void UpdateView(TView view, RevitCommentRequest<TIdentifier> args);

        void SetSelection(ICollection<TIdentifier> args);

        void SetOrientation(TView view);
    }

    [ComVisible(false)]
    public interface IBoxService
    {
        /// <summary>
        /// The nullable model name and building model id allow a request without a 3D model;
        /// include3DFile decides whether a model file is gathered at all.
        /// </summary>
        List<PririLorFile> GetFiles(List<KeyValueStringString> drawingExtenalAndName, bool include3DFile, string? modelName, int? buildingModelID, int buildingBaseID);

        /// <summary>
        /// Deleted drawing ids are passed separately so the server can account for drawings removed
        /// since the last upload; skipWarnings accepts the files despite warnings.
        /// </summary>
        ValidationResult ValidateFiles3(List<PririLorFile> files, List<string> deletedDrawingExternalIDs, int buildingBaseID, bool skipWarnings);
    }

    internal interface ICommentService
    {
        void NotifyParentRefreshOnClose();

        void BoxCommentAdd();

        void BoxCommentShow(int commentId);
    }

    internal interface ICommentsCommand
    {
        void SelectFile(string drawingId);

        void SelectModel(BoxCommentLocationModel? model);

        BoxCommentLocationModel GetModel();

        /// <summary>
        /// Kept only for existing callers; new code obtains the image through GetModel.
        /// </summary>
        [Obsolete("This method is replaced by the full implementation of GetModel()")]
        string GetScreenShot();

        bool CanCreate();
    }

    internal interface IClashCommand
    {
        List<PluginCore.RPC.Models.ClashTests> GetClashTests();

        void SelectClashTest();

        /// <summary>
        /// Returns null when no metadata is available for the id, so callers must check before use.
        /// </summary>
        PluginCore.RPC.Models.ClashModels.ClashTestModel? GetClashTestMetaData(string clashID);

        /// <summary>
        /// Results come in batches bounded by startIndex and endIndex, so large clash tests can be
        /// paged rather than loaded at once.
        /// </summary>
        List<PluginCore.RPC.Models.ClashModels.ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex);
    }
}
