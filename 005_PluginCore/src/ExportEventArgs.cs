/*
 * Event data that wraps an export result. The constructor writes the given file id onto that
 * result and sets ProcessingFile when the id is not empty.
 */
using System;
using PluginCore.Upload.RPC.Models;

internal sealed class ExportEventArgs : EventArgs {
  private PluginWeb_ExportResult exportResult;

  public ExportEventArgs(PluginWeb_ExportResult exportResult, string fileId = "") {
    SetExportResult(exportResult);
    exportResult.FileID = fileId;
    // With the default empty id, ProcessingFile is left as it was rather than being set to false.
    if (fileId != string.Empty) {
      exportResult.ProcessingFile = true;
    }
  }

  public PluginWeb_ExportResult GetExportResult() {
    return exportResult;
  }

  public void SetExportResult(PluginWeb_ExportResult result) {
    exportResult = result;
  }
}
