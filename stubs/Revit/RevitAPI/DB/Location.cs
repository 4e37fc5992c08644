// Stand-in for the host's Autodesk.Revit.DB.Location and LocationPoint: where an element stands.
namespace Autodesk.Revit.DB
{
    public class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; }
    }
}
