using System.Collections.Generic;

internal sealed class ImportBatch
{
    public string BatchName;
    public List<string> BatchFiles;
}
