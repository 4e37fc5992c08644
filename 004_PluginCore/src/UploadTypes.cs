/*
 * Declares the pieces of an upload: a typed handler that turns one item into a PluginWeb_File, a
 * packager over items and file infos, and a progress event payload. It also declares the mutable
 * state of an upload item, a model data source, an export group and a file access contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal abstract class UploadHandler<T>
{
    /// <summary>
    /// Each subclass handles one item type T. The box file, target path and context arrive on every
    /// call, and the base class keeps no state of its own.
    /// </summary>
    public abstract PluginWeb_File UploadFile(T item, CAD_BoxFile boxFile, string path, UploadContext context);
}

internal interface IFilePackager
{
    PackageResult Package(ServiceConfig config, List<UploadItem> items, List<UploadFileInfo> files, int version);
}

[ComVisible(false)]
public sealed class ProgressEventArgs : EventArgs
{
    public bool IsComplete;
    public bool IsCancelled;
    public ProgressStage Stage;
    public string Message;
}

internal sealed class UploadItem
{
    public string Name;
    public List<UploadFileInfo> Files;
    public bool IsSelected;
    public bool IsLocked;
    public UploadOptions Options;
    public string Path;
    /// <summary>
    /// IsComplete and IsFailed are separate flags, both false on a new item.
    /// </summary>
    public bool IsComplete;
    public bool IsFailed;
}

internal interface IModelDataSource
{
    List<LevelInfo> GetLevels();
    List<ViewInfo> GetViews();
    List<SpaceInfo> GetSpaces();
    List<UploadDetails> GetDrawings();
    List<SheetInfo> GetSheets();
    List<AreaData> GetAreas();
    List<string> GetWarnings();
    string ResolveName(string category, string name);
    /// <summary>
    /// Returns XML elements and also hands back a camera vector and a scale through out parameters,
    /// which every implementation must assign before returning.
    /// </summary>
    List<XElement> GetExportXml(out CameraVector camera, out double scale);
    CameraVector GetHeader();
    ImageLocationPost GetImageLocation(string id);
}

internal sealed class ExportGroup
{
    public string Name;
    public List<ExportGroupItem> Items;
    public bool IsVisible;
    public bool IsLocked;
    public ExportGroupItem Parent;
    public string Description;
}

internal interface IFileAccessControl
{
    /// <summary>
    /// The overloads take one path or a sequence of paths for the same target. HasAccess checks a
    /// single path and takes no target.
    /// </summary>
    void GrantAccess(FileAccessTarget target, string path);
    void GrantAccess(FileAccessTarget target, IEnumerable<string> paths);
    bool HasAccess(string path);
}
