// Stand-in for the host's Autodesk.Revit.DB.ViewOrientation3D: a 3D view's eye, up and forward
// (the two directions normalized, as the host does).
namespace Autodesk.Revit.DB
{
    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        {
            EyePosition = eyePosition;
            UpDirection = upDirection.Normalize();
            ForwardDirection = forwardDirection.Normalize();
        }

        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }
}
