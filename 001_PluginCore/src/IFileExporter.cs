/*
 * Contract that exports a list of files to a destination and answers a yes-or-no query for a
 * window name.
 */
using System.Collections.Generic;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, string destination);
    bool CustomWindow(string name);
}
