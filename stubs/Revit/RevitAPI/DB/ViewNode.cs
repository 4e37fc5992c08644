// Stand-in for the host's Autodesk.Revit.DB.ViewNode: the view a CustomExporter is exporting.
namespace Autodesk.Revit.DB
{
    public class ViewNode
    {
        internal ViewNode(ElementId viewId) { ViewId = viewId; }
        public ElementId ViewId { get; }
        public int LevelOfDetail { get; set; }
    }
}
