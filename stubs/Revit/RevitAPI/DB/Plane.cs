// Stand-in for the host's Autodesk.Revit.DB.Plane: an origin and its axes.
namespace Autodesk.Revit.DB
{
    public class Plane
    {
        public XYZ Origin { get; internal set; }
        public XYZ XVec { get; internal set; }
        public XYZ YVec { get; internal set; }
        public XYZ Normal { get; internal set; }
    }
}
