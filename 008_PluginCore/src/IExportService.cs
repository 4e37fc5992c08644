/*
 * Exports a list of file paths to a target, and answers a boolean query for a window by name.
 */
using System.Collections.Generic;

internal interface IExportService
{
    void ExportFiles(List<string> files, string target);
    bool CustomWindow(string name);
}
