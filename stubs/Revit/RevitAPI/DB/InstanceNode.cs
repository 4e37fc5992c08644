// Stand-in for the host's Autodesk.Revit.DB.InstanceNode: a node an export context is handed (this
// stand-in's exporter produces none).
namespace Autodesk.Revit.DB
{
    public class InstanceNode
    {
        internal Transform transform = Transform.Identity;
        public Transform GetTransform() => transform;
    }
}
