/*
 * Pairs a list of FileEntry folders with ProjectInfo files; both start null.
 */
using System.Collections.Generic;

internal sealed class SyncBatch
{
    public List<FileEntry> Folders;
    public List<ProjectInfo> Files;
}
