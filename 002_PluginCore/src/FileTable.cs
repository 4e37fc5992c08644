/*
 * Holds a string-keyed map of byte arrays by reference.
 */
using System.Collections.Generic;

internal sealed class FileTable
{
    public Dictionary<string, byte[]> files;

    public FileTable(Dictionary<string, byte[]> files)
    {
        this.files = files;
    }
}
