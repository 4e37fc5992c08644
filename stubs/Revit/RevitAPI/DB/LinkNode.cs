// Stand-in for the host's Autodesk.Revit.DB.LinkNode: a node an export context is handed (this
// stand-in's exporter produces none).
namespace Autodesk.Revit.DB
{
    public class LinkNode
    {
        internal Transform transform = Transform.Identity;
        public Transform GetTransform() => transform;
    }
}
