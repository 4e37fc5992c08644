// Stand-in for the host's Autodesk.Revit.DB.SketchPlane: the element that holds a work plane.
namespace Autodesk.Revit.DB
{
    public class SketchPlane : Element
    {
        internal Plane Plane { get; set; }

        public Plane GetPlane() => Plane;
    }
}
