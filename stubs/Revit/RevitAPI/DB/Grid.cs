// Part of the Revit stand-in: Autodesk.Revit.DB.Grid, a grid line of the model. The model file gives
// a straight grid its ends: curve="x0,y0,z0,x1,y1,z1" (feet).
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class Grid : Element
    {
        public Curve Curve { get; internal set; }
        public bool IsCurved => !(Curve is Line);
        internal override void Read(XElement x)
        {
            var c = Viewport.Numbers((string)x.Attribute("curve"), 6);
            Curve = Line.CreateBound(new XYZ(c[0], c[1], c[2]), new XYZ(c[3], c[4], c[5]));
        }
    }
}
