// Stand-in for the host's Autodesk.Revit.DB.SketchPlane and Plane: a work plane element and its plane.
namespace Autodesk.Revit.DB
{
    public class Plane
    {
        public Plane(XYZ origin, XYZ xVec, XYZ yVec) { Origin = origin; XVec = xVec; YVec = yVec; Normal = xVec.CrossProduct(yVec).Normalize(); }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        public XYZ Normal { get; }
        /// <summary>A plane through the origin with the normal; its X and Y axes are any two perpendicular to it.</summary>
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            var n = normal.Normalize();
            var x = n.CrossProduct(System.Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).Normalize();
            return new Plane(origin, x, n.CrossProduct(x));
        }
    }

    public class SketchPlane : Element
    {
        internal Plane plane = new Plane(XYZ.Zero, XYZ.BasisX, XYZ.BasisY);
        public Plane GetPlane() => plane;
    }
}
