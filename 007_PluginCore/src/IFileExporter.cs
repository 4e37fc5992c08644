/*
 * A contract for exporting a list of files into one output folder, with a check by window name.
 */
using System.Collections.Generic;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, string outputFolder);
    bool CustomWindow(string windowName);
}
