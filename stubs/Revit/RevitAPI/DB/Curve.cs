// Stand-in for the host's Autodesk.Revit.DB.Curve: a curve of an element's geometry.
namespace Autodesk.Revit.DB
{
    public abstract class Curve : GeometryObject
    {
    }
}
