using System.Collections.Generic;

// Moved out of Interface.Primary.cs.

internal interface IFileExporter
{
    void ExportFiles(List<string> files, string destination);
    bool CustomWindow(string name);
}
