// Stand-in for the host's Autodesk.Revit.DB.GeometryElement: the geometry of one element (no
// solids or curves are produced here; its presence says the element has geometry).
namespace Autodesk.Revit.DB
{
    public class GeometryElement
    {
        internal GeometryElement(Element owner) { Owner = owner; }
        internal Element Owner { get; }
    }
}
