/*
 * Contracts only, with no implementations here: image encoding that returns bytes and reports
 * conversion through an out flag, progress reporting, upload commands, asynchronous loading,
 * navigation, a commit handler with a separate CanCommit check, and a reset hook.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;
using BoxUpload;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;


internal interface IImageEncoder
{
    /// <summary>
    /// The out flag must be assigned by every implementation, so callers always receive a
    /// conversion result alongside the bytes.
    /// </summary>
    byte[] Encode(byte[] data, ImageFormat format, out bool converted);
}

[ComVisible(false)]
public interface IProgressReporter
{
    string GetTitle();
    /// <summary>
    /// Nullable, so an implementation can report "no index", which is distinct from index 0.
    /// </summary>
    int? GetIndex();
    void Start();
    void UpdateProgress(double progress);
}

internal interface IUploadCommands
{
    void ExportFiles(List<string> files, string target);
    bool CustomWindow(string name);
}

internal interface IAsyncLoader<T>
{
    Task<T> LoadAsync();
}

internal interface INavigationHandler
{
    void Handle(SceneNode node);
    void Navigate(string target);
}

internal interface ICommitHandler<TValue, TResult>
{
    void Commit(TValue value);
    bool CanCommit(TValue value);
    TResult Initialize();
}

internal interface IResettable
{
    void Reset();
}
