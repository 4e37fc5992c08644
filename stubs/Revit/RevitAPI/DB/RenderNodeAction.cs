// Stand-in for the host's Autodesk.Revit.DB.RenderNodeAction: an export context's answer to a node.
namespace Autodesk.Revit.DB
{
    public enum RenderNodeAction { Proceed, Skip }
}
