// Part of the Revit stand-in: the MEP, extensible storage and IFC namespaces that the add-in imports.
// Mechanical system types carry their line colour (model file: lineColor="r,g,b"); the other classes
// stand for their namespace only (no member of them is called).
using System.Xml.Linq;

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystemType : MEPSystemType
    {
        public Color LineColor { get; internal set; }
        internal override void Read(XElement x)
        {
            base.Read(x);
            var c = Viewport.Numbers((string)x.Attribute("lineColor"), 3);
            if (x.Attribute("lineColor") != null) LineColor = new Color((byte)c[0], (byte)c[1], (byte)c[2]);
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalSystem : MEPSystem
    {
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystem : MEPSystem
    {
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Schema
    {
    }
}

namespace Autodesk.Revit.DB.IFC
{
    public class ExporterIFC
    {
    }
}
