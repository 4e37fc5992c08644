/// <summary>
/// Export operation tied to a Revit document; it hands controller and exporter to its base, and
/// CanUpload always succeeds with an empty message.
/// </summary>
internal sealed class DocumentExporter : ExportOperationBase<ViewPortBinding>
{
    private Autodesk.Revit.DB.Document document;
    public DocumentExporter(Autodesk.Revit.DB.Document document, UploadControllerBase controller, UploadExporter exporter)
      : base(controller, exporter)
    {
        this.document = document;
    }

    protected override bool CanUpload(out string message)
    {
        message = string.Empty;
        return true;
    }
}
