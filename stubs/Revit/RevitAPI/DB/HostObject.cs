// Stand-in for the host's Autodesk.Revit.DB.HostObject: elements that host others (walls, floors, roofs).
namespace Autodesk.Revit.DB
{
    public class HostObject : Element
    {
    }
}
