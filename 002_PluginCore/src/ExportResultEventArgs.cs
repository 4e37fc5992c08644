/*
 * Event data carrying an export result. The constructor stores the result, writes the file id into
 * it, and marks it as processing a file whenever an id is given.
 */
using System;
using PluginCore.Upload.RPC.Models;

internal sealed class ExportResultEventArgs : EventArgs
{
    private PluginWeb_ExportResult result;

    public ExportResultEventArgs(PluginWeb_ExportResult result, string fileId = "")
    {
        SetResult(result);
        result.FileID = fileId;
        if (fileId != string.Empty)
        {
            result.ProcessingFile = true;
        }
    }

    public PluginWeb_ExportResult GetResult()
    {
        return result;
    }

    public void SetResult(PluginWeb_ExportResult result)
    {
        this.result = result;
    }
}
