// Part of the Revit stand-in: Autodesk.Revit.DB.BasePoint, the project base point or the survey point
// (shared="true"); its position is in its BASEPOINT_* parameters, as in the host.
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class BasePoint : Element
    {
        public bool IsShared { get; internal set; }
        internal override void Read(XElement x) { IsShared = (bool?)x.Attribute("shared") ?? false; }
    }
}
