using System.Collections.Generic;

internal sealed class ExportBatch
{
    public List<ProjectRecord> Entries;
    public List<UploadSettings> Attachments;
}
