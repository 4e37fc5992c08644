using System.Collections.Generic;

internal interface IFileStore
{
    void WriteFile(ExportFile file, string path);
    void WriteFiles(ExportFile file, IEnumerable<string> paths);
    bool Exists(string path);
}
