// Stand-in for the host's Autodesk.Revit.UI.UIView: a view open in a window of the session. The
// stand-in has no screen: the window's rectangle is what the host example gives it (800 x 600 at
// the origin unless set), one pixel shows one foot, and zooming to fit shows the window's area
// from the origin.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIView
    {
        readonly List<XYZ> zoomCorners = new List<XYZ>();

        public UIView(ElementId viewId) { ViewId = viewId; }

        public ElementId ViewId { get; }
        public Rectangle WindowRectangle { get; set; } = new Rectangle(0, 0, 800, 600);

        public Rectangle GetWindowRectangle() => WindowRectangle;

        /// <summary>The lower-left and upper-right corners of the area shown.</summary>
        public IList<XYZ> GetZoomCorners()
        {
            if (zoomCorners.Count == 0) ZoomToFit();
            return new List<XYZ>(zoomCorners);
        }

        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
        {
            zoomCorners.Clear();
            zoomCorners.Add(new XYZ(System.Math.Min(viewCorner1.X, viewCorner2.X), System.Math.Min(viewCorner1.Y, viewCorner2.Y), System.Math.Min(viewCorner1.Z, viewCorner2.Z)));
            zoomCorners.Add(new XYZ(System.Math.Max(viewCorner1.X, viewCorner2.X), System.Math.Max(viewCorner1.Y, viewCorner2.Y), System.Math.Max(viewCorner1.Z, viewCorner2.Z)));
        }

        public void ZoomToFit()
        {
            zoomCorners.Clear();
            zoomCorners.Add(XYZ.Zero);
            zoomCorners.Add(new XYZ(WindowRectangle.Right - WindowRectangle.Left, WindowRectangle.Bottom - WindowRectangle.Top, 0));
        }
    }
}
