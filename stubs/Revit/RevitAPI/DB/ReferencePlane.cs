// Stand-in for the host's Autodesk.Revit.DB.ReferencePlane: a reference plane of a family.
namespace Autodesk.Revit.DB
{
    public class ReferencePlane : Element
    {
        internal Plane plane = new Plane(XYZ.Zero, XYZ.BasisX, XYZ.BasisY);
        public Plane GetPlane() => plane;
    }
}
