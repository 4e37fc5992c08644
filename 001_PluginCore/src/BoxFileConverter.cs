/*
 * Abstract base for converters that turn a source object and its CAD_BoxFile, at a path and within
 * an UploadContext, into a PluginWeb_File.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal abstract class BoxFileConverter<T>
{
    public abstract PluginWeb_File CreateFile(T source, CAD_BoxFile boxFile, string path, UploadContext context);
}
