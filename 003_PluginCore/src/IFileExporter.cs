using System.Collections.Generic;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, string destination);
    bool CustomWindow(string name);
}
