/*
 * Abstract base: each subclass uploads a T source with file, path and selection, returning a
 * PluginWeb_File.
 */
using System.Runtime.InteropServices;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal abstract class FileUploaderBase<T>
{
    public abstract PluginWeb_File UploadFile(T source, CAD_BoxFile file, string path, SelectionExport selection);
}
