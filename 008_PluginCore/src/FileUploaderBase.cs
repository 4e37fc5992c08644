/*
 * Subclasses upload one file from a T source and return a web file record.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal abstract class FileUploaderBase<T>
{
    public abstract PluginWeb_File UploadFile(T source, CAD_BoxFile file, string path, FileOptions options);
}
