// Stand-in for the host's Autodesk.Revit.DB.IFCExportOptions: the options of an IFC export.
namespace Autodesk.Revit.DB
{
    public class IFCExportOptions
    {
        public ElementId FilterViewId { get; set; } = ElementId.InvalidElementId;
    }
}
