using Autodesk.Revit.DB;

public sealed partial class ModelExporter
{
    public static Units DisplayUnits;
}
