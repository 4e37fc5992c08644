using Autodesk.Revit.DB;

// Moved out of ModelExporter.cs, so that what reads the export's units (RevitDocumentHelpers)
// builds before the rest of ModelExporter does.
public sealed partial class ModelExporter
{
    public static Units DisplayUnits;
}
