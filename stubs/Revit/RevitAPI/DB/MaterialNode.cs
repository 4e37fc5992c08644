// Stand-in for the host's Autodesk.Revit.DB.MaterialNode: a node an export context is handed (this
// stand-in's exporter produces none).
namespace Autodesk.Revit.DB
{
    public class MaterialNode
    {
        public ElementId MaterialId { get; internal set; } = ElementId.InvalidElementId;
    }
}
