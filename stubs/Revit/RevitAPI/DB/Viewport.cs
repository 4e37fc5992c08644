// Part of the Revit stand-in: Autodesk.Revit.DB.Viewport (a view placed on a sheet), Outline and the
// view enums the add-in names. The model file gives a viewport its view, sheet, rotation and its box
// on the sheet (feet): view="id" sheet="id" rotation="Clockwise" box="minX,minY,maxX,maxY".
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewportRotation { None = 0, Clockwise = 1, Counterclockwise = 2 }
    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }
    public enum ViewDiscipline { Architectural = 1, Structural = 2, Mechanical = 4, Electrical = 8, Plumbing = 16, Coordination = 4095 }
    public enum PlanViewPlane { TopClipPlane = 0, CutPlane = 1, BottomClipPlane = 2, UnderlayBottom = 3, ViewDepthPlane = 4 }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
    }

    public class Viewport : Element
    {
        public ElementId ViewId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId SheetId { get; internal set; } = ElementId.InvalidElementId;
        public ViewportRotation Rotation { get; set; }
        internal Outline box = new Outline(XYZ.Zero, XYZ.Zero);
        public Outline GetBoxOutline() => new Outline(box.MinimumPoint, box.MaximumPoint);

        internal override void Read(XElement x)
        {
            if (x.Attribute("view") != null) ViewId = new ElementId((int)x.Attribute("view"));
            if (x.Attribute("sheet") != null) SheetId = new ElementId((int)x.Attribute("sheet"));
            if (x.Attribute("rotation") != null) Rotation = (ViewportRotation)System.Enum.Parse(typeof(ViewportRotation), (string)x.Attribute("rotation"));
            var b = Numbers((string)x.Attribute("box"), 4);
            box = new Outline(new XYZ(b[0], b[1], 0), new XYZ(b[2], b[3], 0));
        }

        internal static double[] Numbers(string text, int count) =>
            text == null ? new double[count] : text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    public class ViewSchedule : View
    {
    }

    /// <summary>A plan view's range: each plane's offset (feet) from the view's level.</summary>
    public class PlanViewRange
    {
        readonly double[] offsets;
        internal PlanViewRange(double[] offsets) { this.offsets = offsets; }
        public double GetOffset(PlanViewPlane planViewPlane) => (int)planViewPlane < offsets.Length ? offsets[(int)planViewPlane] : 0;
    }
}
